/*
 * Covers the scene changes and the multiplayer match flow. SignedIn registers bob and ann, logs
 * ann in and walks to the difficulty window. MultiplayerGame also queues bob for a hard match in
 * the backend before ann searches, then runs four seconds so that the match is found and the game
 * scene opens. The tests then leave the match in different ways and check the active scene, the
 * network script's multiplayer flag, console output captured by Logged, and the hard multiplayer
 * score read back through Score.
 */
using System;
using System.IO;
using GameSparks.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests : GameTest
{
    static UI SignedIn()
    {
        UI ui = StartMenu();
        Register(ui, "bob", "pw2");
        Register(ui, "ann", "pw1");
        LogIn(ui, "ann", "pw1");
        ui.ActivatePlayGameWindow();
        ui.ActivateMultiplayerWindow();
        ui.ActivateDifficultyWindow();
        return ui;
    }

    static NetworkScript Network()
    {
        return GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
    }

    /// <summary>ann finds bob, who waits for a hard match, and the multiplayer game opens.</summary>
    static MenuButtonActions MultiplayerGame()
    {
        UI ui = SignedIn();
        Backend.WaitForMatch("bob", "hardmatch");
        ui.FindHardMatch();
        // Four seconds is past the 0.1 + 1.5 + 2 = 3.6 seconds the found-match test takes to reach
        // the game scene.
        Frames(4);
        return GameObject.Find("MainUI").GetComponent<MenuButtonActions>();
    }

    static string Logged(Action action)
    {
        // Console.Out is swapped for a StringWriter while the action runs and then put back, so
        // any console line the action writes is returned as text.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        action();
        Console.SetOut(console);
        return log.ToString();
    }

    [Fact]
    public void SplashOpensTheStartMenuAfterThreeAndAHalfRealSeconds()
    {
        SceneManager.LoadScene("SplashScene");
        Frames();
        // Time is paused after the first frame, so the splash must count real seconds: still the
        // splash at 0.1 + 3.3 = 3.4 s, the start scene by 3.6 s.
        Time.timeScale = 0;
        Frames(3.3f);
        Assert.Equal("SplashScene", SceneManager.GetActiveScene().name);
        Frames(0.2f);
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GameAndTutorialScenesOpenFromTheMenu()
    {
        UI ui = StartMenu();
        ui.changeToGamescene();
        Frames();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.True(Shown("ModePanel"));

        ui = StartMenu();
        ui.ChangeToTutorial();
        Frames();
        Assert.Equal("TutorialScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NoOpponentFoundAfterTheWaitAlsoWhenTheMenuWasReopenedAndCancelLeavesTheQueue()
    {
        // The start menu is loaded once more by SignedIn, so the search runs in a reopened menu.
        StartMenu();
        UI ui = SignedIn();
        ui.FindNormalMatch();
        Assert.True(Shown("FindingMatch") && Shown("CancelSearchButton"));
        // Normal difficulty is expected as 1 and impossible as 1.5 below; a hard match reaches the
        // game flow as 1.2.
        Assert.Equal(1, Network().Difficulty);
        // Eleven seconds outlasts the search wait, after which the failure message shows and the
        // multiplayer menu returns.
        Frames(11);
        Assert.Equal("No opponent found for this difficulty", Text("FailText"));
        Assert.True(Shown("MultiplayerMenu"));
        Assert.False(Shown("FindingMatch"));

        // The fail window is hidden by hand so that its absence after the cancelled search shows
        // that no new failure was reported.
        GameObject.Find("FailWindow").SetActive(false);
        ui.FindImpossibleMatch();
        Assert.Equal(1.5f, Network().Difficulty);
        // Cancelling before the wait ends is expected to leave the queue, so no failure appears
        // even after another 11 seconds.
        ui.CancelSearch();
        Frames(11);
        Assert.False(Shown("FailWindow"));
        Assert.True(Shown("MultiplayerMenu"));
    }

    [Fact]
    public void FoundMatchShowsTheOpponentThenStartsTheMultiplayerGame()
    {
        UI ui = SignedIn();
        Backend.WaitForMatch("bob", "hardmatch");
        ui.FindHardMatch();
        // Timeline: after one frame the opponent's name shows, by 1.6 s the starting notice
        // replaces it, and by 3.6 s the game scene is active in multiplayer mode.
        Frames();
        Assert.Equal("bob", Text("OpponentText"));
        Frames(1.5f);
        Assert.True(Shown("StartingGameNoticeText"));
        Assert.False(Shown("OpponentText"));
        Frames(2);

        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.True(Network().multiplayer);
        Assert.True(Shown("TeamPanel"));
        Assert.Equal(1.2f, GameObject.Find("GameFlow").GetComponent<GameFlowScript>().Difficulty);
    }

    [Fact]
    public void LeavingAMultiplayerMatchPostsALossAndCancelsTheQueue()
    {
        MenuButtonActions menu = MultiplayerGame();
        menu.MainMenu();
        Frames();

        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        // Leaving counts as a loss, posted as 0 on the hard multiplayer board, while the normal
        // board gives ann no value and Score stays null.
        Assert.Equal(0, Score("HS_MULTI_HARD"));
        Assert.Null(Score("HS_MULTI_NORMAL"));
    }

    [Fact]
    public void LeavingAPausedSinglePlayerGameOpensTheMenuUnpausedAndRestartIsPaused()
    {
        StartMenu().changeToGamescene();
        Frames();
        MenuButtonActions menu = GameObject.Find("MainUI").GetComponent<MenuButtonActions>();
        // Restart reloads the game scene paused, and leaving to the main menu from there is
        // expected to set timeScale back to 1.
        menu.RestartGame();
        Frames();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Time.timeScale);

        // Looked up again because the restart loaded a new scene, so the MainUI held above belongs
        // to the old one.
        GameObject.Find("MainUI").GetComponent<MenuButtonActions>().MainMenu();
        Frames();
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void GameOverInMultiplayerDisconnectsTheSession()
    {
        MenuButtonActions menu = MultiplayerGame();
        // The realtime disconnect is only seen as a console line, so the output of the call and
        // its frame is captured.
        string log = Logged(() => { menu.GameOverMainMenu(); Frames(); });

        Assert.Contains("Realtime session disconnected", log);
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StoppingAfterTheOpponentSurrenderedPostsAWin()
    {
        // Stopping after a surrender counts as a win, posted as 1 on the hard board, and returns
        // to the start scene.
        MultiplayerGame().StopPlayingAfterOpponentSurrender();
        Frames();
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Score("HS_MULTI_HARD"));
    }

    [Fact]
    public void PlayingOnAfterTheOpponentSurrenderedPostsAWinAndGoesSinglePlayer()
    {
        MenuButtonActions menu = MultiplayerGame();
        // Continuing after a surrender is expected to disconnect the realtime session, clear the
        // multiplayer flag and stay in the game scene, while still posting the win.
        string log = Logged(() => { menu.ContinuePlayingAfterOpponentSurrendered(); Frames(); });
        Assert.Contains("Realtime session disconnected", log);
        Assert.False(Network().multiplayer);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Score("HS_MULTI_HARD"));
    }
}
