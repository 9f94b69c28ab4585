/*
 * Handles the in-game menu buttons: buying workers and worker upgrades through the
 * ResourceHandler, opening and closing the pause, team-select and multiplayer menus, and leaving a
 * match for StartScene. Start must run before any button method, because it caches every panel by
 * tag, name and child path under the MainUI object. Only MainMenu and GameOverMainMenu look up
 * network again when it is null. Time.timeScale is the shared pause state: single-player menus set
 * it to 0 and DisableAllMenus sets it back to 1. Leaving a multiplayer match saves the score,
 * stops DataGatherer coroutines and cancels matchmaking with a short code chosen from the
 * difficulty.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine.SceneManagement;

public class MenuButtonActions : MonoBehaviour {

    private GameObject MainUI;
    private GameObject InGameMenu;
    private GameObject multiplayerInGameMenu;
    private GameObject multiplayerInGameMainMenu;
    private GameObject TeamSelectMenu;
    private GameObject InGameMainMenu;
    private GameObject DisableButton;
    private GameObject Highscores;
    private GameObject noMultiplayerWindow;
    /// <summary>
    /// Although public, this field is overwritten in Start with the MessageWindow child, so an
    /// Inspector assignment does not survive Start.
    /// </summary>
    public GameObject messageWindow;
    /// <summary>
    /// The multiplayer flag on this NetworkScript decides whether the menu methods pause time.
    /// </summary>
    private NetworkScript network;

    private TextAnimation mainTextAnimation;
    private ResourceHandler resourceHandler;


    // Use this for initialization
    public void Start ()
    {
        MainUI = GameObject.FindWithTag("MainUI");
        // Transform.Find returns null for a missing child path, so a renamed child makes
        // .gameObject throw here and leaves the later fields unassigned.
        DisableButton = MainUI.transform.Find("DisableAllMenusButton").gameObject;
        InGameMenu = MainUI.transform.Find("InGameMenu").gameObject;
        multiplayerInGameMenu = MainUI.transform.Find("MultiplayerInGameMenu").gameObject;
        noMultiplayerWindow = MainUI.transform.Find("NoMultiplayerWindow").gameObject;
        messageWindow = MainUI.transform.Find("MessageWindow").gameObject;
        // These panels are nested inside their parent menus, so the parents must already be found.
        multiplayerInGameMainMenu = multiplayerInGameMenu.transform.Find("InGameMultiplayerMainMenu").gameObject;
        InGameMainMenu = InGameMenu.transform.Find("InGameMainMenu").gameObject;
        TeamSelectMenu = InGameMenu.transform.Find("TeamSelectMenu").gameObject;
        mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation>();
        resourceHandler = MainUI.transform.Find("ResourcePanel").GetComponent<ResourceHandler>();
        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
    }
	
	public void BuyWorker()
    {
        // A purchase needs enough gold and a free worker slot. With cost 50 and gold 40, the
        // player sees "Not enough gold". With gold 60 and workers at max, neither message fires
        // here, and the max check below reports it.
        if (resourceHandler.workerCost <= resourceHandler.Gold && resourceHandler.Workers < resourceHandler.maxWorkers)
        {
            mainTextAnimation.pushText("Bought a worker for " + resourceHandler.workerCost);
            resourceHandler.AddWorker();
            resourceHandler.PayGold(resourceHandler.workerCost);
        }
        else if (resourceHandler.workerCost > resourceHandler.Gold)
        {
            mainTextAnimation.pushText("Not enough gold");
        }
        // This check runs after any purchase, so the click that buys the last worker also disables
        // the button. It assumes this component sits on the buy button, whose first child holds
        // the label Text.
        if (resourceHandler.Workers >= resourceHandler.maxWorkers)
        {
            GetComponent<Button>().interactable = false;
            transform.GetChild(0).GetComponent<Text>().text = "MAXED";
            mainTextAnimation.pushText("Max workers reached");
        }
    }

    public void BuyWorkerUpgrade()
    {
        // UpgradeCost is charged in both gold and Wood, which the messages call ore.
        if (resourceHandler.UpgradeCost <= resourceHandler.Gold && resourceHandler.UpgradeCost <= resourceHandler.Wood)
        {
            mainTextAnimation.pushText("Upgraded workers for " + resourceHandler.UpgradeCost +" gold and ore");
            resourceHandler.AddWoodIncome();
            resourceHandler.PayGold(resourceHandler.UpgradeCost);
            resourceHandler.PayWood(resourceHandler.UpgradeCost);
            // This runs after both payments, so they have already read the current UpgradeCost.
            resourceHandler.AddUpgradeCost();
        }
        else if (resourceHandler.UpgradeCost > resourceHandler.Gold && resourceHandler.UpgradeCost > resourceHandler.Wood)
        {
            mainTextAnimation.pushText("Not enough gold and ore");
        }
        else if (resourceHandler.UpgradeCost > resourceHandler.Gold)
        {
            mainTextAnimation.pushText("Not enough gold");
        }
        else if (resourceHandler.UpgradeCost > resourceHandler.Wood)
        {
            mainTextAnimation.pushText("Not enough ore");
        }

    }

    public void TeamSelect()
    {
        // DisableAllMenus sets timeScale to 1, so it must run before the single-player pause
        // below.
        DisableAllMenus();
        if(!network.multiplayer)
        {
            Time.timeScale = 0;
        }
        DisableButton.SetActive(true);
        InGameMenu.SetActive(true);
        TeamSelectMenu.SetActive(true);
    }

    public void MainMenu()
    {
        // If the cached reference is null, it is found again so the method still reaches the scene
        // load.
        if(network == null)
        {
            network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        }
        if(network.multiplayer)
        {
            network.SaveMultiplayerScore(false);
            network.GetComponent<DataGatherer>().StopAllCoroutines();
            // Difficulty picks the match short code to cancel: 1.2 gives hardmatch, 1 gives
            // normalmatch and any other value gives impossiblematch.
            if(network.Difficulty == 1.2f)
            {
                // The response callback only logs. LoadScene below is called straight after Send
                // without waiting for the response.
                new MatchmakingRequest()
                .SetAction("cancel")
                .SetMatchShortCode("hardmatch")
                .Send((response) => {
                    GSData scriptData = response.ScriptData;
                    if (response.HasErrors)
                    {
                        print(response.Errors.JSON.ToString());
                    }
                    else
                    {
                        print("We just canceled");
                    }
                });
            }
            else if (network.Difficulty == 1)
            {
                new MatchmakingRequest()
                .SetAction("cancel")
                .SetMatchShortCode("normalmatch")
                .Send((response) => {
                    GSData scriptData = response.ScriptData;
                    if (response.HasErrors)
                    {
                        print(response.Errors.JSON.ToString());
                    }
                });
            }
            else
            {
                new MatchmakingRequest()
                .SetAction("cancel")
                .SetMatchShortCode("impossiblematch")
                .Send((response) => {
                    GSData scriptData = response.ScriptData;
                    if (response.HasErrors)
                    {
                        print(response.Errors.JSON.ToString());
                    }
                    else
                    {
                        print("We just canceled");
                    }
                });
            }
        }
        // Reached on both single- and multiplayer paths; a paused game must not leave the start
        // menu paused.
        Time.timeScale = 1;
        SceneManager.LoadScene("StartScene");
    }

    /// <summary>
    /// This repeats MainMenu's cancellation but saves the score with true, uses network without a
    /// null re-lookup and leaves Time.timeScale unchanged.
    /// </summary>
    public void StopPlayingAfterOpponentSurrender()
    {
        network.SaveMultiplayerScore(true);
        network.GetComponent<DataGatherer>().StopAllCoroutines();
        if(network.Difficulty == 1.2f)
        {
            new MatchmakingRequest()
                .SetAction("cancel")
                .SetMatchShortCode("hardmatch")
                .Send((response) => {
                    GSData scriptData = response.ScriptData;
                    if (response.HasErrors)
                    {
                        print(response.Errors.JSON.ToString());
                    }
                    else
                    {
                        print("We just canceled");
                    }
                });
        }
        else if (network.Difficulty == 1)
        {
            new MatchmakingRequest()
                .SetAction("cancel")
                .SetMatchShortCode("normalmatch")
                .Send((response) => {
                    GSData scriptData = response.ScriptData;
                    if (response.HasErrors)
                    {
                        print(response.Errors.JSON.ToString());
                    }
                    else
                    {
                        print("We just canceled");
                    }
                });
        }
        else
        {
            new MatchmakingRequest()
                .SetAction("cancel")
                .SetMatchShortCode("impossiblematch")
                .Send((response) => {
                    GSData scriptData = response.ScriptData;
                    if (response.HasErrors)
                    {
                        print(response.Errors.JSON.ToString());
                    }
                    else
                    {
                        print("We just canceled");
                    }
                });
        }

        SceneManager.LoadScene("StartScene");
    }

    /// <summary>
    /// The scene keeps running: the real-time session is disconnected and multiplayer is cleared,
    /// so later ToggleMainMenu and TeamSelect calls take the single-player path and pause time.
    /// </summary>
    public void ContinuePlayingAfterOpponentSurrendered()
    {
        network.SaveMultiplayerScore(true);
        network.GameSparksRTUnity.Disconnect();
        network.multiplayer = false;
        network.GetComponent<DataGatherer>().StopAllCoroutines();
    }

    /// <summary>
    /// This only disconnects and stops coroutines before loading StartScene. It saves no score and
    /// sends no matchmaking cancel.
    /// </summary>
    public void GameOverMainMenu()
    {
        if(network == null)
        {
            network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        }
        if (network.multiplayer)
        {
            network.GameSparksRTUnity.Disconnect();
            network.GetComponent<DataGatherer>().StopAllCoroutines();
        }
        SceneManager.LoadScene("StartScene");
    }
    public void RestartGame()
    {
        // Time.timeScale is global and survives the scene load, so the reloaded scene starts
        // paused until something such as DisableAllMenus or StartSettingsScript.StartGame sets it
        // to 1.
        Time.timeScale = 0;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ToggleMainMenu()
    {
        // In multiplayer the menu opens without pausing and hides the no-multiplayer window.
        if (network.multiplayer)
        {
            if (multiplayerInGameMenu.activeSelf)
            {
                DisableAllMenus();
            }
            else
            {
                noMultiplayerWindow.SetActive(false);
                multiplayerInGameMenu.SetActive(true);
                multiplayerInGameMainMenu.SetActive(true);
                DisableButton.SetActive(true);
            }
        }
        else
        {
            // The pause is set before the check. If the menu was already open, DisableAllMenus
            // resets the scale to 1, so the button toggles between paused-with-menu and running.
            Time.timeScale = 0;
            if (InGameMenu.activeSelf)
            {
                DisableAllMenus();
            }
            else
            {
                DisableButton.SetActive(true);
                InGameMainMenu.SetActive(true);
                InGameMenu.SetActive(true);
            }
        }
    }

    public void DisableAllMenus()
    {
        // Time resumes on every call, including in multiplayer where nothing paused it.
        Time.timeScale = 1;
        DisableButton.SetActive(false);
        InGameMenu.SetActive(false);
        TeamSelectMenu.SetActive(false);
        InGameMainMenu.SetActive(false);
        multiplayerInGameMenu.SetActive(false);
        multiplayerInGameMainMenu.SetActive(false);
    }

	
	
}
