/*
 * Base class of every test class here. Its constructor resets the engine and the backend, points
 * PlayerPrefs at a new temporary file and registers the scenes, and Dispose deletes that file. The
 * static helpers load the start menu, run frames, find objects by name, type into input fields,
 * register and log in through the UI, and read a leaderboard score. Parallel test runs are turned
 * off for the whole assembly, because these helpers work on shared static state such as
 * PlayerPrefs.path, Time and the loaded scenes.
 */
using System;
using System.IO;
using System.Linq;
using GameSparks.Api;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, backend and PlayerPrefs file, with the host's scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A GUID file name gives each test instance its own prefs file, so values stored by one test
    /// do not reach the next.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prefs");

    protected GameTest()
    {
        Engine.Reset();
        Backend.Reset();
        PlayerPrefs.path = prefs;
        Scenes.Register();
    }

    public void Dispose()
    {
        // File.Delete does not throw when the file was never written, so a test that stores no
        // prefs still disposes without error.
        File.Delete(prefs);
    }

    protected static void Frames(float seconds = 0.1f)
    {
        Engine.Run(seconds);
    }

    protected static UI StartMenu()
    {
        SceneManager.LoadScene("StartScene");
        Frames();
        return GameObject.Find("UI").GetComponent<UI>();
    }

    protected static bool Shown(string name)
    {
        // GameObject.Find returns only active objects, so an inactive window counts as not shown
        // here.
        return GameObject.Find(name) != null;
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static void Type(string field, string text)
    {
        GameObject.Find(field).GetComponent<InputField>().text = text;
    }

    protected static void Register(UI ui, string name, string password)
    {
        // The create-account window is opened first, so each call runs the whole open, type and
        // submit sequence.
        ui.SetCreateAccountActive();
        Type("UsernameInput", name);
        Type("PasswordInput", password);
        ui.RegisterAccount();
        Frames();
    }

    /// <summary>The signed-in player's score on a board, asked of the backend as the leaderboard window does.</summary>
    protected static int? Score(string board)
    {
        // Stays null if the reply callback has not run by the end of the frame; otherwise it takes
        // the first entry's value keyed by the board code without its first three characters, so
        // HS_SINGLE_NORMAL reads SINGLE_NORMAL.
        int? score = null;
        new LeaderboardDataRequest().SetEntryCount(10).SetLeaderboardShortCode(board)
            .Send(response => score = response.Data.Select(entry => entry.BaseData.GetInt(board.Substring(3))).FirstOrDefault());
        Frames();
        return score;
    }

    protected static void LogIn(UI ui, string name, string password)
    {
        Type("UsernameInput", name);
        Type("PasswordInput", password);
        ui.TryToLogin();
        Frames();
    }
}
