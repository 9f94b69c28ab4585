/*
 * Checks the store and leaderboard windows of the start menu. The store needs a signed-in, online
 * player; it shows the diamond count and, for each team under BuyTeamBtns, a BUY or Owned label
 * with the matching lock or unlocked marker. The leaderboard tests post two players' stored bests
 * through their logins, then read the ranked rows and the player's own row, and offline the local
 * bests stored in PlayerPrefs.
 */
using System.Linq;
using GameSparks.Api;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreAndLeaderboardTests : GameTest
{
    static Transform Team(UI ui, string team)
    {
        // Transform.Find from the UI root reaches the team entries whether or not they are active.
        return ui.transform.Find("StoreMenu").Find("BuyTeamBtns").Find(team);
    }

    [Fact]
    public void StoreShowsDiamondsAndOwnedAndAffordableTeams()
    {
        // Diamonds put in the buffer before login are expected to show as the currency amount.
        PlayerPrefs.SetInt("diamondsBuffer", 1500);
        UI ui = StartMenu();
        Register(ui, "ann", "pw1");
        Backend.Own("ann", "nature");
        LogIn(ui, "ann", "pw1");
        ui.ActivateStoreWindow();
        Frames();
        Assert.True(Shown("StoreButtons"));
        Assert.Equal("1500", Text("CurrencyAmount"));

        ui.ActivateStoreTeamWindow();
        Transform orcs = Team(ui, "Orcs"), nature = Team(ui, "Nature"), undead = Team(ui, "Undead");
        Assert.Equal("BUY", orcs.Find("BuyBtn").GetChild(0).GetComponent<Text>().text);
        Assert.True(orcs.Find("BuyBtn").GetComponent<Button>().interactable);
        Assert.True(orcs.Find("Lock").gameObject.activeSelf);
        Assert.Equal("Owned", nature.Find("BuyBtn").GetChild(0).GetComponent<Text>().text);
        Assert.False(nature.Find("BuyBtn").GetComponent<Button>().interactable);
        Assert.True(nature.Find("Unlocked").gameObject.activeSelf);
        // With 1500 diamonds orcs can be bought but undead cannot, so only the orc button is
        // interactable; nature is owned, so its button is disabled.
        Assert.False(undead.Find("BuyBtn").GetComponent<Button>().interactable);

        // Each Return steps back one window: from diamonds to the team buttons, then to the store
        // buttons.
        ui.ActivateStoreDiamondsWindow();
        Assert.True(Shown("DiamondsPanel"));
        Assert.False(Shown("BuyTeamBtns"));
        ui.Return();
        Assert.True(Shown("BuyTeamBtns"));
        ui.Return();
        Assert.True(Shown("StoreButtons"));
    }

    [Fact]
    public void StoreNeedsAConnectionAndIsNotOffline()
    {
        UI ui = StartMenu();
        ui.StartOffline();
        ui.ActivateStoreWindow();
        Assert.Equal("Not available offline", Text("FailText"));

        ui.LogOut();
        // Offline is cleared by hand after logging out, and with no connection the store is
        // refused and stays closed.
        ui.Offline = false;
        GS.Available = false;
        ui.ActivateStoreWindow();
        Assert.Equal("No internet connection found", Text("FailText"));
        Assert.False(Shown("StoreMenu"));
    }

    [Fact]
    public void LeaderboardsShowRanksBestFirstAndMyScore()
    {
        UI ui = StartMenu();
        Register(ui, "ann", "pw1");
        Register(ui, "bob", "pw2");
        // BestNormal is set before each login, so ann posts 120 and bob 300, and the board lists
        // bob first as rank 1.
        PlayerPrefs.SetInt("BestNormal", 120);
        LogIn(ui, "ann", "pw1");
        ui.LogOut();
        PlayerPrefs.SetInt("BestNormal", 300);
        LogIn(ui, "bob", "pw2");

        ui.ActivateLeaderboardWindow();
        Frames();
        Transform rows = GameObject.Find("Rows").transform;
        Assert.Equal(new[] { "1", "bob", "300" }, new[] { 0, 1, 2 }.Select(i => rows.GetChild(0).GetChild(i).GetComponent<Text>().text));
        Assert.Equal(new[] { "2", "ann", "120" }, new[] { 0, 1, 2 }.Select(i => rows.GetChild(1).GetChild(i).GetComponent<Text>().text));
        Assert.Equal("1", Text("MyRank"));
        Assert.Equal("bob", Text("MyName"));
        Assert.Equal("300", Text("MyScore"));

        // On the multiplayer boards a click on Hard disables that button, and bob, who has no hard
        // multiplayer score, reads N/A for rank and score.
        ui.MultiplayerLeaderboardBool = true;
        GameObject.Find("HardButton").GetComponent<Button>().onClick.Invoke();
        Frames();
        Assert.False(GameObject.Find("HardButton").GetComponent<Button>().interactable);
        Assert.Equal("N/A", Text("MyRank"));
        Assert.Equal("N/A", Text("MyScore"));
    }

    [Fact]
    public void OfflineLeaderboardShowsTheStoredBests()
    {
        // Offline, each stored best is expected in the third child of its row on the local
        // highscores.
        PlayerPrefs.SetInt("BestNormal", 120);
        PlayerPrefs.SetInt("BestHard", 80);
        PlayerPrefs.SetInt("BestImpossible", 15);
        UI ui = StartMenu();
        ui.StartOffline();
        ui.ActivateLeaderboardWindow();

        Assert.True(Shown("LocalHighscores"));
        Assert.Equal("120", GameObject.Find("BestNormalGame").transform.GetChild(2).GetComponent<Text>().text);
        Assert.Equal("80", GameObject.Find("BestHardGame").transform.GetChild(2).GetComponent<Text>().text);
        Assert.Equal("15", GameObject.Find("BestImpossibleGame").transform.GetChild(2).GetComponent<Text>().text);
    }
}
