/*
 * Drives the friends windows of the start menu. AnnWithFriends registers three players, marks bob
 * as signed in elsewhere, logs ann in, adds bob and cat through the find-friends window and opens
 * the friends list. The tests then read the rows under FriendsPanel: each row's first child holds
 * the friend's name and its second the online state. A row is selected by invoking its Button's
 * onClick, and ChallengeFriend or RemoveFriend then acts on that selection.
 */
using System.Linq;
using GameSparks.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendsTests : GameTest
{
    /// <summary>ann signs in and adds bob (signed in elsewhere) and cat as friends, then opens the list.</summary>
    static UI AnnWithFriends()
    {
        UI ui = StartMenu();
        Register(ui, "bob", "pw2");
        Register(ui, "cat", "pw3");
        Register(ui, "ann", "pw1");
        // Bob is marked signed in before ann looks, so his row is expected to read Online in
        // green, while cat, who never logs in, reads Offline in red.
        Backend.SignInElsewhere("bob");
        LogIn(ui, "ann", "pw1");
        ui.ActivateFindFriendsWindow();
        foreach (string friend in new[] { "bob", "cat" })
        {
            // The name goes straight into the field's Text component, and each add gets its own
            // frame before the next name replaces it.
            GameObject.Find("InputFriendNameField").GetComponent<Text>().text = friend;
            ui.AddFriend();
            Frames();
        }
        ui.ActivateFriendsWindow();
        Frames(0.5f);
        return ui;
    }

    static Transform[] Entries()
    {
        // Enumerating a Transform yields its direct children, so this gives one entry per friend
        // row, in sibling order.
        return GameObject.Find("FriendsPanel").transform.Cast<Transform>().ToArray();
    }

    [Fact]
    public void AddedFriendsShowWithTheirOnlineState()
    {
        AnnWithFriends();

        Transform[] entries = Entries();
        // Rows are expected in the order the friends were added, bob first, so index 0 is bob and
        // index 1 is cat below.
        Assert.Equal(new[] { "bob", "cat" }, entries.Select(e => e.GetChild(0).GetComponent<Text>().text));
        Assert.Equal("Online", entries[0].GetChild(1).GetComponent<Text>().text);
        Assert.Equal(Color.green, entries[0].GetChild(1).GetComponent<Text>().color);
        Assert.Equal("Offline", entries[1].GetChild(1).GetComponent<Text>().text);
        Assert.Equal(Color.red, entries[1].GetChild(1).GetComponent<Text>().color);
    }

    [Fact]
    public void AddingAnUnknownNameSaysNoPlayer()
    {
        UI ui = StartMenu();
        Register(ui, "ann", "pw1");
        LogIn(ui, "ann", "pw1");
        ui.ActivateFindFriendsWindow();
        GameObject.Find("InputFriendNameField").GetComponent<Text>().text = "zed";
        ui.AddFriend();
        Frames();

        Assert.Equal("No player by that name", Text("FailText"));
    }

    [Fact]
    public void ChallengeGoesToTheSelectedFriendOnly()
    {
        UI ui = AnnWithFriends();
        // No row has been clicked yet, so the challenge is expected to be refused with a prompt to
        // select a friend.
        ui.ChallengeFriend();
        Assert.Equal("You need to select a friend to challenge", Text("FailText"));

        Entries()[0].GetComponent<Button>().onClick.Invoke();
        ui.ChallengeFriend();
        Frames();
        Assert.Equal("Challenge invite sent to bob", Text("FailText"));
    }

    [Fact]
    public void RemovedFriendsLeaveTheListAlsoTheLastOne()
    {
        UI ui = AnnWithFriends();
        // Clicking row 0 selects bob; the rows are read again after the removal, leaving only cat.
        Entries()[0].GetComponent<Button>().onClick.Invoke();
        ui.RemoveFriend();
        Frames(0.5f);
        Assert.Equal(new[] { "cat" }, Entries().Select(e => e.GetChild(0).GetComponent<Text>().text));

        // Cat is now at index 0, and removing it checks that the last entry also leaves, so the
        // panel ends with no children.
        Entries()[0].GetComponent<Button>().onClick.Invoke();
        ui.RemoveFriend();
        Frames(0.5f);
        Assert.Empty(Entries());
    }
}
