/*
 * Exercises the start menu: which windows show at start, the checks on account creation, login
 * with its lockout and its failure when offline, playing offline, remembering the username, and
 * the Return button's walk back through the windows. Setting GS.Available to false stands for a
 * lost connection, and results are read from the FailText message, from which windows are shown
 * and from PlayerPrefs.
 */
using System.Linq;
using GameSparks.Api;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartMenuTests : GameTest
{
    [Fact]
    public void MenuOpensWithOnlyTheLoginMenuAndPreloadsTheGameScene()
    {
        StartMenu();
        // After a second the active scene is still StartScene, and MainUI, a game-scene object, is
        // not found.
        Frames(1);

        Assert.True(Shown("LoginMenu"));
        foreach (string window in new[] { "Buttons", "CreateAccount", "StoreMenu", "LeaderboardMenu", "FailWindow", "PlayGameMenu", "ReturnButton", "Checkmark" })
        {
            Assert.False(Shown(window), window);
        }
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Assert.False(Shown("MainUI"));
    }

    [Fact]
    public void CreateAccountNeedsNameAndPasswordAndAFreeName()
    {
        UI ui = StartMenu();
        // Each Register call reopens the create-account window, so the empty-name and
        // empty-password cases are checked independently.
        Register(ui, "", "pw1");
        Assert.Equal("Input username", Text("FailText"));
        Register(ui, "ann", "");
        Assert.Equal("Input password", Text("FailText"));

        // A valid registration closes the create-account window and returns to login, and
        // registering the same name again is expected to fail with the in-use message.
        Register(ui, "ann", "pw1");
        Assert.True(Shown("LoginMenu"));
        Assert.False(Shown("CreateAccount"));
        Register(ui, "ann", "pw2");
        Assert.Equal("Username is alredy in use", Text("FailText"));

        // With no connection, merely opening the create-account window reports it.
        GS.Available = false;
        ui.SetCreateAccountActive();
        Assert.Equal("No internet connection found", Text("FailText"));
    }

    [Fact]
    public void LogInLocksAfterThreeWrongPasswordsFailsOnTimeoutAndThenSetsUpThePlayer()
    {
        // Both values are stored before login: the diamond buffer is expected to be emptied to 0
        // on login, and the stored normal best of 120 to be posted to HS_SINGLE_NORMAL.
        PlayerPrefs.SetInt("diamondsBuffer", 1500);
        PlayerPrefs.SetInt("BestNormal", 120);
        UI ui = StartMenu();
        Register(ui, "ann", "pw1");
        Backend.Own("ann", "undead");
        // Each of three wrong passwords reports bad credentials; the fourth attempt, even with the
        // right password, is refused as locked and leaves GS unauthenticated.
        for (int i = 0; i < 3; i++)
        {
            LogIn(ui, "ann", "bad");
            Assert.Equal("Incorrect password or username", Text("FailText"));
        }
        LogIn(ui, "ann", "pw1");
        Assert.Equal("Too many login attempts, try again in a few moments", Text("FailText"));
        Assert.False(GS.Authenticated);

        // Sixty-one seconds outlasts the lockout; the connection drops after TryToLogin but before
        // its frame runs, so the attempt fails as no internet and the main buttons stay hidden.
        Frames(61);
        ui.TryToLogin();
        GS.Available = false;
        Frames();
        Assert.Equal("No internet connection found", Text("FailText"));
        Assert.False(Shown("Buttons"));

        GS.Available = true;
        LogIn(ui, "ann", "pw1");

        Assert.True(Shown("Buttons"));
        Assert.False(Shown("LoginMenu"));
        Assert.Equal("Logged in as ann", Text("AccountName"));
        Assert.Equal(0, PlayerPrefs.GetInt("diamondsBuffer"));
        // Ownership comes from the backend: only undead was granted to ann, so only UndeadOwned is
        // 1.
        Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { "OrcOwned", "NatureOwned", "UndeadOwned", "ProphetOwned" }.Select(PlayerPrefs.GetInt));
        Assert.Equal(120, Score("HS_SINGLE_NORMAL"));
    }

    [Fact]
    public void PlayingOfflineShowsTheMenuWithoutMultiplayerAndLogOutRestoresIt()
    {
        UI ui = StartMenu();
        ui.StartOffline();
        ui.ActivatePlayGameWindow();

        Assert.True(Shown("PlayGameMenu"));
        Assert.False(GameObject.Find("MultiplayerButton").GetComponent<Button>().interactable);
        Assert.Equal("Not available offline", Text("Disclaimer"));

        ui.LogOut();
        Assert.True(Shown("LoginMenu"));
        Assert.False(Shown("Buttons"));
        // Transform.Find is used because PlayGameMenu is hidden after logging out; it finds
        // inactive children, which GameObject.Find skips.
        Assert.Equal("COMING SOON", ui.transform.Find("PlayGameMenu").Find("MultiplayerButton").Find("Disclaimer").GetComponent<Text>().text);

        Register(ui, "ann", "pw1");
        LogIn(ui, "ann", "pw1");
        ui.ActivatePlayGameWindow();
        Assert.True(GameObject.Find("MultiplayerButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void RememberedNameShowsAtTheNextStartUntilUnticked()
    {
        UI ui = StartMenu();
        Register(ui, "ann", "pw1");
        ui.ToggleRememberUsername();
        Assert.True(Shown("Checkmark"));
        LogIn(ui, "ann", "pw1");
        ui.LogOut();
        Frames();
        Assert.False(GS.Authenticated);
        Assert.True(Shown("LoginMenu"));

        // Engine.Reset and Scenes.Register without a new prefs path act as a restart that keeps
        // the stored PlayerPrefs, so the remembered name is expected back in the field.
        Engine.Reset();
        Scenes.Register();
        ui = StartMenu();
        Assert.Equal("ann", Text("UsernameInputText"));
        Assert.True(Shown("Checkmark"));
        ui.ToggleRememberUsername();
        Assert.False(Shown("Checkmark"));
        // Unticking stores RememberAccount as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("RememberAccount"));
    }

    [Fact]
    public void WindowsOpenAndReturnWalksBackOneStep()
    {
        UI ui = StartMenu();
        ui.StartOffline();
        ui.ActivatePlayGameWindow();
        ui.ActivateMultiplayerWindow();
        ui.ActivateDifficultyWindow();
        Assert.True(Shown("DifficultyWindow"));
        // Each Return is expected to go back exactly one window, and on the main buttons the
        // Return button itself is hidden.
        ui.Return();
        Assert.True(Shown("MultiplayerMenu"));
        ui.Return();
        Assert.True(Shown("PlayGameMenu"));
        ui.Return();
        Assert.True(Shown("Buttons"));
        Assert.False(Shown("ReturnButton"));

        ui.ActivateTeamMenu();
        ui.ActivateTeamInspector();
        Assert.True(Shown("TeamInspector"));
        // A unit entry is hidden by hand; returning from the inspector is expected to leave
        // UnitHolder's child at index 1 active again.
        GameObject.Find("UnitEntry1").SetActive(false);
        ui.Return();
        Assert.True(Shown("TeamMenu"));
        Assert.True(ui.transform.Find("TeamInspector").Find("ScrollPanel").Find("UnitHolder").GetChild(1).gameObject.activeSelf);
        ui.Return();
        Assert.True(Shown("HelpMenu"));
        ui.Return();

        foreach (string window in new[] { "ActivateSettingsWindows:SettingsMenu", "ActivateHelpWindow:HelpMenu", "ActivateCreditsWindow:CreditsMenu" })
        {
            // Each entry is a method name and a window name joined by a colon; the parameterless
            // public method is called by reflection, its window must show with the main buttons
            // hidden, and Return must bring the buttons back.
            typeof(UI).GetMethod(window.Split(':')[0]).Invoke(ui, null);
            Assert.True(Shown(window.Split(':')[1]), window);
            Assert.False(Shown("Buttons"));
            ui.Return();
            Assert.True(Shown("Buttons"));
        }
    }

    [Fact]
    public void MessageWindowShowsTheText()
    {
        UI ui = StartMenu();
        ui.MessageWindow("Hello there");
        Assert.Equal("Hello there", Text("FailText"));
    }
}
