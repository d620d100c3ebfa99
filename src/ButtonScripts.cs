/*
 * Unity UI button handlers. Most of them load a scene named in the public fields. One starts
 * Facebook login through the FacebookScripts component on the same object, and one records the
 * chosen room before it loads.
 */
using UnityEngine;

public class ButtonScripts : MonoBehaviour
{
    private FacebookScripts facebook;
    public string levelMenu = "Menu";
    public string levelGameSelect = "GameSelect";
    public string levelGame = "Game";
    public string levelMarket = "Market";
    
    void Start()
    {
        // The component is fetched in Start, so the Facebook buttons only work once Start has run
        // on an object that has this component.
        facebook = GetComponent<FacebookScripts>();
    }

    public void BtnMenu()
    {
        Application.LoadLevel(levelMenu);
    }

    public void BtnMenuFacebook()
    {
        facebook.CallFBLogin(levelMenu);
    }

    public void BtnFriendSelect()
    {
        facebook.CallAppRequestAsFriendSelector();
    }

    public void BtnGameSelect()
    {
        Application.LoadLevel(levelGameSelect);
    }

    public void BtnGame(int room)
    {
        // The room is set before LoadLevel, so it is already in place when the game scene starts.
        PlayerProfile.SetPlayerRoom(room);
        Application.LoadLevel(levelGame);
    }

    public void BtnMarket()
    {
        Application.LoadLevel(levelMarket);
    }
}
