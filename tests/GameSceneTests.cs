/*
 * Checks the single-player game scene. The constructor marks the orc team owned in PlayerPrefs,
 * opens the game scene from the start menu, runs one frame and keeps the resource panel, the main
 * UI's MenuButtonActions and the buy-worker button's MenuButtonActions for the tests. The scene is
 * expected to start paused at timeScale 0 behind the pre-game settings, so tests that need time to
 * pass either set Time.timeScale themselves or go through StartGame or the menus. Pointer handlers
 * are called directly, each with an empty PointerEventData.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest
{
    readonly ResourceHandler resources;
    readonly MenuButtonActions menu;
    readonly MenuButtonActions buyWorker;

    /// <summary>A single-player game scene, opened from the start menu and left paused.</summary>
    public GameSceneTests()
    {
        // Set before the scene loads, so the team chooser is expected to unlock only the orc
        // buttons.
        PlayerPrefs.SetInt("OrcOwned", 1);
        StartMenu().changeToGamescene();
        Frames();
        resources = GameObject.Find("ResourcePanel").GetComponent<ResourceHandler>();
        menu = GameObject.Find("MainUI").GetComponent<MenuButtonActions>();
        buyWorker = GameObject.Find("BuyWorkerButton").GetComponent<MenuButtonActions>();
    }

    /// <summary>
    /// The four start-settings team buttons come first, then their four in-game menu counterparts
    /// in the same team order, so orcs sit at indexes 0 and 4; the expected bool array below relies
    /// on this order.
    /// </summary>
    static Button[] TeamButtons(StartSettingsScript settings)
    {
        return new[] { settings.orcs, settings.nature, settings.undead, settings.prophet, settings.orcsIngameMenu, settings.natureIngameMenu, settings.undeadIngameMenu, settings.prophetIngameMenu };
    }

    [Fact]
    public void PreGameSettingsUnlockOwnedTeamsAndStartTheGame()
    {
        StartSettingsScript settings = GameObject.Find("StartSettings").GetComponent<StartSettingsScript>();
        // Before the settings are done the game is paused, every team button is disabled and the
        // locks show.
        Assert.Equal(0, Time.timeScale);
        Assert.All(TeamButtons(settings), button => Assert.False(button.interactable));
        Assert.True(settings.orcLock.activeSelf && settings.prophetLock.activeSelf);

        settings.ChangeToTeamChooser();
        Assert.False(Shown("ModePanel"));
        Assert.True(Shown("TeamPanel"));
        // Only orcs, at indexes 0 and 4, become interactable, because only OrcOwned was set to 1
        // in the constructor.
        Assert.Equal(new[] { true, false, false, false, true, false, false, false }, TeamButtons(settings).Select(b => b.interactable));
        Assert.False(settings.orcLock.activeSelf);
        Assert.True(settings.natureLock.activeSelf);

        settings.StartGame();
        Frames();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, GameObject.Find("GameFlow").GetComponent<GameFlowScript>().round);
        // After StartGame the resource bar is expected to sit 10 units in from each side:
        // offsetMin (10, 0) and offsetMax (-10, 0).
        RectTransform bar = (RectTransform)resources.transform;
        Assert.Equal(new Vector2(10, 0), bar.offsetMin);
        Assert.Equal(new Vector2(-10, 0), bar.offsetMax);
        Assert.False(Shown("StartSettings"));
    }

    [Fact]
    public void WorkersAreBoughtUntilGoldOrSlotsRunOut()
    {
        // One purchase at 50 leaves 2 workers and 50 gold, so the scene starts with 1 worker and
        // 100 gold.
        buyWorker.BuyWorker();
        Assert.Equal("Bought a worker for 50", Text("MainText"));
        Assert.Equal(2, resources.Workers);
        Assert.Equal(50, resources.Gold);
        // 49 is one short of the 50 price, so the purchase is refused and the count stays at 2.
        resources.Gold = 49;
        buyWorker.BuyWorker();
        Assert.Equal("Not enough gold", Text("MainText"));
        Assert.Equal(2, resources.Workers);

        resources.Gold = 1000;
        // Three more buys at 50 each give 2 + 3 = 5 workers and 1000 - 150 = 850 gold; at 5 the
        // button is expected to be disabled and labelled MAXED.
        for (int i = 0; i < 3; i++) buyWorker.BuyWorker();
        Assert.Equal(5, resources.Workers);
        Assert.Equal(850, resources.Gold);
        Assert.False(buyWorker.GetComponent<Button>().interactable);
        Assert.Equal("MAXED", buyWorker.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("Max workers reached", Text("MainText"));
    }

    [Fact]
    public void WorkerUpgradeCostsGoldAndOreAndSaysWhatIsMissing()
    {
        // The upgrade takes 100 gold and 100 wood, which the message calls ore: 150 - 100 = 50
        // gold and 120 - 100 = 20 wood, wood income becomes 2 and the next upgrade costs 150.
        resources.Gold = 150;
        resources.Wood = 120;
        menu.BuyWorkerUpgrade();
        Assert.Equal("Upgraded workers for 100 gold and ore", Text("MainText"));
        Assert.Equal(new[] { 50, 20, 2, 150 }, new[] { resources.Gold, resources.Wood, resources.woodIncome, resources.UpgradeCost });

        // At 50 gold and 20 wood both fall short of 150; wood at 150 leaves only gold missing, and
        // gold 150 with wood 0 leaves only ore missing. The cost stays 150 because none of these
        // upgrades went through.
        menu.BuyWorkerUpgrade();
        Assert.Equal("Not enough gold and ore", Text("MainText"));
        resources.Wood = 150;
        menu.BuyWorkerUpgrade();
        Assert.Equal("Not enough gold", Text("MainText"));
        resources.Gold = 150;
        resources.Wood = 0;
        menu.BuyWorkerUpgrade();
        Assert.Equal("Not enough ore", Text("MainText"));
        Assert.Equal(150, resources.UpgradeCost);
    }

    [Fact]
    public void InGameMenusPauseOnlySinglePlayer()
    {
        // In single player the main-menu toggle pauses at timeScale 0, and toggling again resumes
        // at 1.
        menu.ToggleMainMenu();
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("InGameMainMenu") && Shown("DisableAllMenusButton"));
        menu.ToggleMainMenu();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("InGameMenu"));

        menu.TeamSelect();
        Assert.True(Shown("TeamSelectMenu"));
        menu.DisableAllMenus();
        Assert.False(Shown("InGameMenu") || Shown("DisableAllMenusButton"));
        Assert.Equal(1, Time.timeScale);

        // With the network script's multiplayer flag on, the same toggle opens the multiplayer
        // main menu and leaves time running.
        GameObject.Find("NetworkManager").GetComponent<NetworkScript>().multiplayer = true;
        menu.ToggleMainMenu();
        Assert.True(Shown("InGameMultiplayerMainMenu"));
        Assert.False(Shown("NoMultiplayerWindow"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TooltipClickShowsTheTiersUnitOrUpgrade()
    {
        ClickHandler click = GameObject.Find("ClickHandler").GetComponent<ClickHandler>();
        // With nothing clicked, tooltip image 1 is expected to set the tier's unit as the info
        // target and report that the mercenary cannot be afforded.
        GameObject.Find("TooltipImage1").GetComponent<ShowTooltipOnBackgroundImages>().OnPointerClick(new PointerEventData());
        Assert.Equal("Unit1", click.infoTarget.name);
        Assert.Equal("Can not afford this mercenary", Text("MainText"));

        // With the build overlay's list active and the Tower as the clicked target, tooltip image
        // 2 targets the upgrade instead.
        GameObject.Find("BuildOverlay").GetComponent<LegionnaireList>().updateListActive = true;
        click.ClickedTarget = GameObject.Find("Tower");
        GameObject.Find("TooltipImage2").GetComponent<ShowTooltipOnBackgroundImages>().OnPointerClick(new PointerEventData());
        Assert.Equal("Upgrade2", click.infoTarget.name);
        Assert.Equal("Can not afford this upgrade", Text("MainText"));
    }

    [Fact]
    public void EmptySlotsDarkenOnlyWhileAnItemIsDragged()
    {
        Slot[] slots = GameObject.Find("Slots").transform.Cast<Transform>().Select(t => t.GetComponent<Slot>()).ToArray();
        Color start = slots[0].startColor;
        // Entering a slot while nothing is dragged leaves its colour at startColor.
        slots[0].OnPointerEnter(new PointerEventData());
        Assert.Equal(start, slots[0].GetComponent<Image>().color);

        DragHandler item = GameObject.Find("Item").GetComponent<DragHandler>();
        item.OnBeginDrag(new PointerEventData());
        // During a drag, entering slot 0 darkens it to (0.2, 0.2, 0.2, 0.8), while slot 1, also
        // entered, is expected to keep its start colour.
        slots[0].OnPointerEnter(new PointerEventData());
        slots[1].OnPointerEnter(new PointerEventData());
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 0.8f), slots[0].GetComponent<Image>().color);
        Assert.Equal(start, slots[1].GetComponent<Image>().color);
        // Leaving the slot restores startColor, and ending the drag clears the static
        // itemBeingDragged.
        slots[0].OnPointerExit(new PointerEventData());
        Assert.Equal(start, slots[0].GetComponent<Image>().color);
        item.OnEndDrag(new PointerEventData());
        Assert.Null(DragHandler.itemBeingDragged);

        // One slot is set to red by hand so the reset can be seen to restore every slot to
        // startColor.
        slots[2].GetComponent<Image>().color = Color.red;
        GameObject.Find("Inventory").GetComponent<ResetImages>().ChangeColorToStartColor();
        Assert.All(slots, slot => Assert.Equal(start, slot.GetComponent<Image>().color));
    }

    [Fact]
    public void PortalTurnsBySpeedPerSecondOfGameTime()
    {
        Transform portal = GameObject.Find("Portal").transform;
        float paused = portal.eulerAngles.z;
        // Two seconds at timeScale 0 leave the angle unchanged; two at timeScale 1 turn it by -20
        // degrees, which is 10 degrees per second of game time, compared to 2 decimal places.
        Frames(2);
        Assert.Equal(paused, portal.eulerAngles.z);
        Time.timeScale = 1;
        Frames(2);
        Assert.Equal(paused - 20, portal.eulerAngles.z, 2);
    }
}
