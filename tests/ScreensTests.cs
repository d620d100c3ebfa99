/*
 * Tests for the entry, menu, market, coin-rain and profile screens on the engine classes the tests
 * drive directly. Each test registers a level builder with Host.RegisterLevel, loads the level
 * with Application.LoadLevel, then steps one frame with Host.Frame or some seconds with Host.Run
 * before it checks the loaded level, the drawn GUI labels or PlayerPrefs. Facebook state (FB) and
 * the in-app purchase manager keep state between calls, so tests log out or clear PlayerPrefs
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreensTests
{
    /// <summary>
    /// Kept static so the Facebook test can press buttons on the entry screen that Enter last
    /// built.
    /// </summary>
    private static ButtonScripts buttons;

    /// <summary>
    /// Sets reachability, builds the entry screen, loads it and runs one frame so EnterScreen can
    /// move on. It then returns the level loaded after that frame.
    /// </summary>
    private static string Enter(NetworkReachability network)
    {
        Application.internetReachability = network;
        Host.RegisterLevel("Entry", () =>
        {
            GameObject screen = new GameObject("Entry");
            screen.AddComponent<EnterScreen>();
            buttons = screen.AddComponent<ButtonScripts>();
            screen.AddComponent<FacebookScripts>();
        });
        Application.LoadLevel("Entry");
        Host.Frame();
        return Application.loadedLevelName;
    }

    [Fact]
    public void EntryScreenGoesToTheMenuWhenOfflineAndStaysOnlineWithoutLogin()
    {
        FB.LogOut();
        // Offline goes straight to Menu. Online while logged out stays on Entry.
        Assert.Equal("Menu", Enter(NetworkReachability.NotReachable));
        Assert.Equal("Entry", Enter(NetworkReachability.ReachableViaLocalAreaNetwork));
    }

    [Fact]
    public void FacebookButtonsSendAnAppRequestAndLogInThenLoadTheMenu()
    {
        FB.LogOut();
        Assert.Equal("Entry", Enter(NetworkReachability.ReachableViaCarrierDataNetwork));
        int sent = FB.Requests.Count;
        // The friend button sends exactly one app request.
        buttons.BtnFriendSelect();
        Assert.Equal(sent + 1, FB.Requests.Count);

        buttons.BtnMenuFacebook();
        Assert.True(FB.IsLoggedIn);
        Assert.Equal("Menu", Application.loadedLevelName);
        // Once logged in, entering online goes straight to Menu.
        Assert.Equal("Menu", Enter(NetworkReachability.ReachableViaCarrierDataNetwork));
    }

    [Fact]
    public void MenuButtonsLoadTheirLevelsAndTheTableButtonSavesTheRoom()
    {
        PlayerPrefs.DeleteAll();
        Host.RegisterLevel("Game", TableBuilder.Build);
        // Each press uses a new ButtonScripts object.
        new GameObject("Buttons").AddComponent<ButtonScripts>().BtnMenu();
        Assert.Equal("Menu", Application.loadedLevelName);
        new GameObject("Buttons").AddComponent<ButtonScripts>().BtnGameSelect();
        Assert.Equal("GameSelect", Application.loadedLevelName);
        new GameObject("Buttons").AddComponent<ButtonScripts>().BtnMarket();
        Assert.Equal("Market", Application.loadedLevelName);
        new GameObject("Buttons").AddComponent<ButtonScripts>().BtnGame(2);
        // BtnGame stores the room in the profile before loading Game, and TableBuilder.Build then
        // creates the object tagged Game.
        Assert.Equal(2, PlayerProfile.PlayerRoom);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Game").GetComponent<Game>());
    }

    [Fact]
    public void MarketConnectsAndAddsCoinsOnlyForAPaidPurchase()
    {
        PlayerPrefs.DeleteAll();
        Application.LoadLevel("Market");
        MarketManager market = new GameObject("Market").AddComponent<MarketManager>();
        market.succesPanel = new GameObject("Success");
        market.succesPanel.SetActive(false);
        Host.Frame();
        // GUI.Drawn holds the labels drawn in the last frame. Connecting shows on the first frame
        // and Connected on the second.
        Assert.Equal("Connecting...", GUI.Drawn.Single());
        Host.Frame();
        Assert.Equal("Connected", GUI.Drawn.Single());

        market.BuyCoin(50000);
        Host.Frame();
        // With no payment queued, the purchase fails on the next frame: no cash is added and the
        // success panel stays hidden.
        Assert.Equal("Product para_50bin purchase Failed", GUI.Drawn.Single());
        Assert.Equal(0, PlayerProfile.PlayerCash);
        Assert.False(market.succesPanel.activeSelf);

        UM_InAppPurchaseManager.instance.PayNextPurchase();
        market.BuyCoin(150000);
        // A paid purchase adds cash only when the following frame runs.
        Assert.Equal(0, PlayerProfile.PlayerCash);
        Host.Frame();
        Assert.Equal("Product para_150bin purchase Success", GUI.Drawn.Single());
        Assert.Equal(150000, PlayerProfile.PlayerCash);
        Assert.True(market.succesPanel.activeSelf);
        market.CloseSuccessPanel();
        Assert.False(market.succesPanel.activeSelf);
    }

    [Fact]
    public void CoinRainDropsACoinFromEachPointEveryHalfSecondAndTheDestroyerRemovesIt()
    {
        Application.LoadLevel("Market");
        CoinSlider slider = new GameObject("Coins").AddComponent<CoinSlider>();
        slider.coinPrefab = new GameObject("Coin");
        slider.coinPrefab.AddComponent<Rigidbody2D>();
        slider.coinInstantiateTransforms = new List<Transform> { new GameObject("A").transform, new GameObject("B").transform };
        Host.Frame();
        // The first frame drops one coin from each of the two points.
        Assert.Equal(2, slider.transform.childCount);
        Host.Run(0.45f);
        // At 0.45 s no second coin has fallen. By 0.55 s, past the half second, each point has
        // dropped again, giving 4.
        Assert.Equal(2, slider.transform.childCount);
        Host.Run(0.1f);
        Assert.Equal(4, slider.transform.childCount);
        foreach (Transform coin in slider.transform)
        {
            Assert.Equal("Coin(Clone)", coin.gameObject.name);
            // Each clone gets a gravity scale between 20 and 79.
            Assert.InRange(coin.GetComponent<Rigidbody2D>().gravityScale, 20, 79);
        }

        GameObject hit = slider.transform.GetChild(0).gameObject;
        // A collision with a CoinDestroyer removes the coin it hit and leaves 3.
        Host.Collide(new GameObject("Floor").AddComponent<CoinDestroyer>().gameObject, hit);
        Assert.True(hit == null);
        Assert.Equal(3, slider.transform.childCount);
    }

    [Fact]
    public void PlayerProfileReadsDefaultsAndWhatWasWritten()
    {
        PlayerPrefs.DeleteAll();
        Assert.Equal("Misafir", PlayerProfile.PlayerName);
        // The defaults are cash 0, room 1, avatar 0, background 0 and share 1.
        Assert.Equal(new[] { 0, 1, 0, 0, 1 }, new[] { PlayerProfile.PlayerCash, PlayerProfile.PlayerRoom, PlayerProfile.PlayerAvatar, PlayerProfile.PlayerBackround, PlayerProfile.FacebookShare });
        // With no stored bonus date, the date read back lies within the minute before two days
        // ago, so a bonus is already due.
        Assert.InRange(PlayerProfile.LastBonusDate, DateTime.Now.AddDays(-2).AddMinutes(-1), DateTime.Now.AddDays(-2));

        PlayerProfile.SetPlayerName("Ayşe");
        PlayerProfile.SetPlayerCash(1200);
        PlayerProfile.SetPlayerRoom(3);
        PlayerProfile.SetPlayerAvatar(2);
        PlayerProfile.SetPlayerBackround(4);
        PlayerProfile.SetFacebookShare(0);
        DateTime bonus = new DateTime(2026, 5, 17, 10, 30, 0);
        PlayerProfile.SetLastBonusDate(bonus);
        Assert.Equal("Ayşe", PlayerProfile.PlayerName);
        Assert.Equal(new[] { 1200, 3, 2, 4, 0 }, new[] { PlayerProfile.PlayerCash, PlayerProfile.PlayerRoom, PlayerProfile.PlayerAvatar, PlayerProfile.PlayerBackround, PlayerProfile.FacebookShare });
        Assert.Equal(bonus, PlayerProfile.LastBonusDate);
    }
}
