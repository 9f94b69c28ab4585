using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartMenuTests : GameTest
{
    [Fact]
    public void MenuOpensWithOnlyTheLoginMenu()
    {
        StartMenu();

        Assert.True(Shown("LoginMenu"));
        foreach (string window in new[] { "Buttons", "CreateAccount", "StoreMenu", "LeaderboardMenu", "FailWindow", "PlayGameMenu", "ReturnButton" })
        {
            Assert.False(Shown(window), window);
        }
        Assert.False(Shown("Checkmark"));
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
    }
}
