using UnityEngine;

public class FacebookScripts : MonoBehaviour
{
    public void CallFBLogin(string level)
    {
        // The level loads only if the login leaves the user logged in; otherwise nothing happens.
        FB.Login("public_profile,user_friends", result =>
        {
            if (FB.IsLoggedIn)
            {
                Application.LoadLevel(level);
            }
        });
    }

    public void CallAppRequestAsFriendSelector()
    {
        FB.AppRequest("Okey oynamaya gel!", "Arkadaşlarını Seç", result => Debug.Log(result.Text));
    }
}
