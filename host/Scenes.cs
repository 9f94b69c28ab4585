// The host's part of Unity's scenes and prefabs: builds in code just the objects, names, tags,
// components and inspector values that the game's scripts look up. There are no scene files and no art.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Registers the four scenes in build order, with the prefabs they use.</summary>
    public static void Register()
    {
        // NetworkManager and FriendHolder are built once, outside any scene, and handed to
        // StartScene's UI through its fields. NetworkScript reaches GameSparksRTUnity with
        // GetComponent, so both components must sit on this same object. Its Awake keeps the
        // object across scene loads.
        GameObject networkManager = Engine.Prefab(new GameObject("NetworkManager"));
        networkManager.AddComponent<NetworkScript>();
        networkManager.AddComponent<DataGatherer>();
        networkManager.AddComponent<GameSparksRTUnity>();
        // FriendHolder is the template for one friend row: name and status Texts plus a Button.
        GameObject friendHolder = Engine.Prefab(new GameObject("FriendHolder"));
        AddText("FriendName", friendHolder);
        AddText("FriendStatus", friendHolder);
        friendHolder.AddComponent<Button>();

        // Each registration stores a builder that runs when that scene loads. GameScene and
        // TutorialScene share one builder, so both scenes get identical objects.
        SceneManager.Register("SplashScene", () => Add("SplashWait").AddComponent<SplashWaitScript>());
        SceneManager.Register("StartScene", () => BuildStartScene(networkManager, friendHolder));
        SceneManager.Register("GameScene", BuildGameScene);
        SceneManager.Register("TutorialScene", BuildGameScene);
    }

    /// <summary>
    /// The parent is set before SetActive. An object built with active false stays hidden until a
    /// script activates it, and Program's Find, click and show skip it until then.
    /// </summary>
    static GameObject Add(string name, GameObject parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        if (parent != null) o.transform.parent = parent.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// The text defaults to empty, which show prints without quotes.
    /// </summary>
    static Text AddText(string name, GameObject parent, string text = "")
    {
        Text label = Add(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The label is always the button's first child, named name + "Label". Program's click relies
    /// on that order to match a button by its label. The active flag applies only to the button
    /// object, not to its label.
    /// </summary>
    static Button AddButton(string name, GameObject parent, string label, bool active = true)
    {
        GameObject o = Add(name, parent, active);
        AddText(name + "Label", o, label);
        return o.AddComponent<Button>();
    }

    /// <summary>
    /// The child Text is both the field's textComponent and a visible child.
    /// </summary>
    static InputField AddInput(string name, GameObject parent)
    {
        InputField field = Add(name, parent).AddComponent<InputField>();
        field.textComponent = AddText(name + "Text", field.gameObject);
        return field;
    }

    static void BuildStartScene(GameObject networkManager, GameObject friendHolder)
    {
        // The canvas must be named "UI", because NetworkScript.OnMatchFound finds it with
        // GameObject.Find("UI").
        GameObject canvas = Add("UI");
        UI ui = canvas.AddComponent<UI>();
        ui.networkManager = networkManager;
        ui.friendHolder = friendHolder;

        GameObject buttons = Add("Buttons", canvas);
        AddButton("PlayButton", buttons, "Play");
        AddButton("StoreButton", buttons, "Store");
        AddButton("LeaderboardButton", buttons, "Leaderboards");
        AddText("AccountName", buttons);
        AddButton("ReturnButton", canvas, "Return");
        AddButton("CreditsButton", canvas, "Credits");
        // Both forms get children of the same names, UsernameInput and PasswordInput. A lookup by
        // name, such as Program's type action, can tell them apart only when one form is inactive.
        foreach (string panel in new[] { "LoginMenu", "CreateAccount" })
        {
            GameObject form = Add(panel, canvas);
            AddInput("UsernameInput", form);
            AddInput("PasswordInput", form);
            // Only LoginMenu gets the CheckBox with a Checkmark inside it.
            if (panel == "LoginMenu") Add("Checkmark", Add("CheckBox", form));
        }

        // TeamMenu and TeamInspector start inactive. UnitFillerScript.ActivateAll turns the three
        // UnitEntry children back on.
        Add("TeamMenu", canvas, false);
        GameObject units = Add("UnitHolder", Add("ScrollPanel", Add("TeamInspector", canvas, false)));
        units.AddComponent<UnitFillerScript>();
        for (int i = 0; i < 3; i++) Add("UnitEntry" + i, units);
        // These windows are empty objects, active at start. Only their names and active state
        // matter.
        foreach (string window in new[] { "HelpMenu", "SettingsMenu", "CreditsMenu", "MultiplayerMenu", "DifficultyWindow", "FindingMatch" })
        {
            Add(window, canvas);
        }
        AddButton("CancelSearchButton", canvas, "Cancel");
        // Disclaimer is added after the label, so it is the button's second child. click still
        // matches "Multiplayer" through the first child.
        AddText("Disclaimer", AddButton("MultiplayerButton", Add("PlayGameMenu", canvas), "Multiplayer").gameObject);

        GameObject leaderboardMenu = Add("LeaderboardMenu", canvas);
        Button normal = AddButton("NormalButton", leaderboardMenu, "Normal");
        Button hard = AddButton("HardButton", leaderboardMenu, "Hard");
        Button impossible = AddButton("ImpossibleButton", leaderboardMenu, "Impossible");
        // Normal starts as the selected tab. Each tab's listener first asks UI for that board,
        // then calls SelectTab. For example, clicking Hard makes Hard non-interactable and the
        // other two interactable.
        normal.interactable = false;
        normal.onClick.AddListener(() => { ui.GetNormalLeaderboard(); SelectTab(normal, hard, impossible); });
        hard.onClick.AddListener(() => { ui.GetHardLeaderboard(); SelectTab(hard, normal, impossible); });
        impossible.onClick.AddListener(() => { ui.GetImpossibleLeaderboard(); SelectTab(impossible, normal, hard); });
        GameObject leaderboardPanel = Add("LeaderboardPanel", leaderboardMenu);
        leaderboardPanel.AddComponent<ScrollRect>();
        GameObject rows = Add("Rows", leaderboardPanel);
        // This builds ten rows, each with Rank, Name and Score Texts, all starting empty. MyRank,
        // MyName and MyScore sit beside the rows.
        for (int i = 0; i < 10; i++)
        {
            GameObject row = Add("Row" + i, rows);
            AddText("Rank", row);
            AddText("Name", row);
            AddText("Score", row);
        }
        AddText("MyRank", leaderboardMenu);
        AddText("MyName", leaderboardMenu);
        AddText("MyScore", leaderboardMenu);

        GameObject matchFound = Add("MatchFound", canvas);
        AddText("MatchFoundText", matchFound, "Match found against");
        AddText("OpponentText", matchFound);
        // OpponentText starts empty, while the other two Texts carry fixed wording.
        AddText("StartingGameNoticeText", matchFound, "Starting game...");

        GameObject store = Add("StoreMenu", canvas);
        AddText("CurrencyAmount", store);
        AddButton("TeamsButton", Add("StoreButtons", store), "Teams");
        AddButton("BuyCurrency", store, "Buy diamonds");
        // BuyTeamBtns starts hidden. Each team offer starts locked: Lock is active and Unlocked is
        // inactive. The offers are named "Orcs" and so on, while Backend names the goods "orc" and
        // so on.
        GameObject teams = Add("BuyTeamBtns", store, false);
        foreach (string team in new[] { "Orcs", "Nature", "Undead", "Prophet" })
        {
            GameObject offer = Add(team, teams);
            AddButton("BuyBtn", offer, "BUY");
            Add("Lock", offer);
            Add("Unlocked", offer, false);
        }
        Add("DiamondsPanel", store, false);
        Add("ProphetPreview", store, false);

        AddText("FailText", Add("FailWindow", canvas));

        GameObject menuWindows = Add("MenuWindows", canvas);
        GameObject friendsWindow = Add("FriendsWindow", menuWindows);
        // The chain builds FriendsList > FriendsScrollPanel > FriendsPanel and returns
        // FriendsPanel. transform.parent therefore puts the ScrollRect on FriendsScrollPanel.
        Add("FriendsPanel", Add("FriendsScrollPanel", Add("FriendsList", friendsWindow))).transform.parent.gameObject.AddComponent<ScrollRect>();
        Add("ListOfFriends", friendsWindow);
        AddButton("ChallengeButton", friendsWindow, "Challenge");
        AddButton("RemoveFriendButton", friendsWindow, "Remove friend");
        GameObject findFriendsWindow = Add("FindFriendsWindow", menuWindows);
        // InputFriendNameField is a plain Text, not an InputField, so Program's type action sets
        // its text directly.
        AddText("InputFriendNameField", findFriendsWindow);
        AddButton("AddFriendButton", findFriendsWindow, "Add friend");
        GameObject results = Add("Results", Add("LocalHighscores", menuWindows, false));
        foreach (string game in new[] { "BestNormalGame", "BestHardGame", "BestImpossibleGame" })
        {
            GameObject result = Add(game, results);
            // Substring(4, Length - 8) drops "Best" and "Game". "BestNormalGame" has 14
            // characters, so it gives Substring(4, 6) = "Normal". "BestHardGame" gives "Hard".
            AddText("Difficulty", result, game.Substring(4, game.Length - 8));
            AddText("Separator", result, ":");
            AddText("Best", result, "0");
        }
    }

    /// <summary>
    /// After any call, exactly one of the three tabs is non-interactable: the one just selected.
    /// </summary>
    static void SelectTab(Button selected, Button other, Button another)
    {
        selected.interactable = false;
        other.interactable = true;
        another.interactable = true;
    }

    static void BuildGameScene()
    {
        // The tag lets scripts find MainUI by tag as well as by name.
        GameObject mainUI = Add("MainUI");
        mainUI.tag = "MainUI";
        mainUI.AddComponent<MenuButtonActions>();
        // Close menus, InGameMenu and its two child menus all start inactive.
        AddButton("DisableAllMenusButton", mainUI, "Close menus", false);
        GameObject inGameMenu = Add("InGameMenu", mainUI, false);
        Add("InGameMainMenu", inGameMenu, false);
        GameObject teamSelectMenu = Add("TeamSelectMenu", inGameMenu, false);
        // MultiplayerInGameMenu and its only child are both built inactive.
        Add("InGameMultiplayerMainMenu", Add("MultiplayerInGameMenu", mainUI, false), false);
        AddText("NoMultiplayerWindow", mainUI, "Multiplayer match");
        Add("MessageWindow", mainUI, false);
        GameObject resourcePanel = Add("ResourcePanel", mainUI);
        // ResourceHandler.Update writes these three Texts every frame. They must be assigned here,
        // before any frame runs, or Update throws a NullReferenceException.
        ResourceHandler resources = resourcePanel.AddComponent<ResourceHandler>();
        resources.goldText = AddText("GoldText", resourcePanel);
        resources.woodText = AddText("WoodText", resourcePanel);
        resources.workersText = AddText("WorkersText", resourcePanel);
        // The worker button carries its own MenuButtonActions, separate from the one on MainUI.
        AddButton("BuyWorkerButton", resourcePanel, "Buy worker").gameObject.AddComponent<MenuButtonActions>();

        GameObject textAnimation = Add("TextAnimationPanel");
        textAnimation.tag = "TextAnimation";
        // TextAnimation sits on the same object as its Text, because pushText reads it with
        // GetComponent.
        AddText("MainText", textAnimation).gameObject.AddComponent<TextAnimation>();
        Add("GameFlow").AddComponent<GameFlowScript>();
        Add("ChatPanel").AddComponent<ChatHandler>();
        Add("ClickHandler").AddComponent<ClickHandler>();
        Add("InfoBar").AddComponent<PointerInfoBar>();
        Add("Portal").AddComponent<PortalRotation>();

        GameObject team = Add("ActiveTeam");
        GameObject tower = Add("Tower");
        GameObject buildOverlay = Add("BuildOverlay");
        buildOverlay.tag = "buildOverlay";
        LegionnaireList legionnaires = buildOverlay.AddComponent<LegionnaireList>();
        UpgradesScript upgrades = tower.AddComponent<UpgradesScript>();
        // For each tier from 0 to 2, three things are built: a unit under ActiveTeam, an upgrade
        // under Tower, and a child of BuildOverlay named with the tier's number. Both lists
        // therefore hold one entry per tier, and the list index equals the tier.
        for (int tier = 0; tier < 3; tier++)
        {
            GameObject unit = Add("Unit" + tier, team);
            unit.AddComponent<BaseBehaviour>();
            legionnaires.ActiveTeamList.Add(unit);
            GameObject upgrade = Add("Upgrade" + tier, tower);
            upgrade.AddComponent<BaseBehaviour>();
            upgrades.list.Add(upgrade);
            GameObject image = Add("TooltipImage" + tier, Add(tier.ToString(), buildOverlay));
            image.AddComponent<Image>();
            image.AddComponent<ShowTooltipOnBackgroundImages>();
        }

        GameObject slots = Add("Slots", Add("Inventory"));
        // ResetImages goes on Inventory, the parent of Slots.
        slots.transform.parent.gameObject.AddComponent<ResetImages>();
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Add("Slot" + i, slots);
            slot.AddComponent<Image>();
            slot.AddComponent<Slot>();
        }
        // GetChild(1) places the draggable Item in the second slot, Slot1.
        Add("Item", slots.transform.GetChild(1).gameObject).AddComponent<DragHandler>();

        // StartSettings gets its buttons and locks through fields. TeamPanel starts hidden. The
        // in-game team buttons are active themselves, but they sit inside the inactive
        // TeamSelectMenu and InGameMenu. click cannot reach them until both parents are activated.
        StartSettingsScript settings = Add("StartSettings").AddComponent<StartSettingsScript>();
        Add("ModePanel", settings.gameObject);
        GameObject teamPanel = Add("TeamPanel", settings.gameObject, false);
        settings.orcs = AddButton("OrcsButton", teamPanel, "Orcs");
        settings.nature = AddButton("NatureButton", teamPanel, "Nature");
        settings.undead = AddButton("UndeadButton", teamPanel, "Undead");
        settings.prophet = AddButton("ProphetButton", teamPanel, "Prophet");
        settings.orcLock = Add("OrcLock", teamPanel);
        settings.natureLock = Add("NatureLock", teamPanel);
        settings.undeadLock = Add("UndeadLock", teamPanel);
        settings.prophetLock = Add("ProphetLock", teamPanel);
        settings.orcsIngameMenu = AddButton("OrcsTeamButton", teamSelectMenu, "Orcs");
        settings.natureIngameMenu = AddButton("NatureTeamButton", teamSelectMenu, "Nature");
        settings.undeadIngameMenu = AddButton("UndeadTeamButton", teamSelectMenu, "Undead");
        settings.prophetIngameMenu = AddButton("ProphetTeamButton", teamSelectMenu, "Prophet");
    }
}
