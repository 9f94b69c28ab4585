/*
 * Pauses the scene and locks all four team buttons, both on this panel and in the in-game menu.
 * Each team is unlocked when the chooser opens if its PlayerPrefs ownership flag is 1. In
 * multiplayer the chooser opens at once and the difficulty is copied from the network manager.
 * StartGame resumes time, starts the game flow, insets the resource bar and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;


public class StartSettingsScript : MonoBehaviour
{
    private ChatHandler chat;
    private Transform resourceBar;
    private GameFlowScript gameFlow;
    private NetworkScript network;
    public Button orcs;
    public Button nature;
    public Button undead;
    public Button prophet;
    public GameObject orcLock;
    public GameObject natureLock;
    public GameObject undeadLock;
    public GameObject prophetLock;
    public Button orcsIngameMenu;
    public Button natureIngameMenu;
    public Button undeadIngameMenu;
    public Button prophetIngameMenu;

    // Use this for initialization
    void Start()
    {
        // Time stays paused until StartGame sets the scale back to 1.
        Time.timeScale = 0;
        resourceBar = GameObject.Find("ResourcePanel").transform;
        gameFlow = GameObject.Find("GameFlow").GetComponent<GameFlowScript>();
        chat = GameObject.Find("ChatPanel").GetComponent<ChatHandler>();
        network = GameObject.Find("NetworkManager").GetComponent<NetworkScript>();
        orcs.interactable = false;
        nature.interactable = false;
        undead.interactable = false;
        prophet.interactable = false;
        orcsIngameMenu.interactable = false;
        natureIngameMenu.interactable = false;
        undeadIngameMenu.interactable = false;
        prophetIngameMenu.interactable = false;
        orcLock.SetActive(true);
        natureLock.SetActive(true);
        undeadLock.SetActive(true);
        prophetLock.SetActive(true);

        if(network.multiplayer)
        {
            ChangeToTeamChooser();
            gameFlow.Difficulty = network.Difficulty;
        }

    }

    public void SetAvailableTeams()
    {
        // GetInt returns 0 for a missing key, so an unset flag leaves the team locked.
        if (PlayerPrefs.GetInt("OrcOwned") == 1)
        {
            orcs.interactable = true;
            orcsIngameMenu.interactable = true;
            orcLock.SetActive(false);
        }
        
        if (PlayerPrefs.GetInt("NatureOwned") == 1)
        {
            nature.interactable = true;
            natureIngameMenu.interactable = true;
            natureLock.SetActive(false);
        }

        if (PlayerPrefs.GetInt("UndeadOwned") == 1)
        {
            undead.interactable = true;
            undeadIngameMenu.interactable = true;
            undeadLock.SetActive(false);
        }

        if (PlayerPrefs.GetInt("ProphetOwned") == 1)
        {
            prophet.interactable = true;
            prophetIngameMenu.interactable = true;
            prophetLock.SetActive(false);
        }
    }

    public void ChangeToTeamChooser()
    {
        SetAvailableTeams();
        // This hides child 0 and shows child 1, the team chooser, so the object needs at least two
        // children.
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
    }

    public void StartGame()
    {
        Time.timeScale = 1;
        gameFlow.StartFirstStart();
        // These offsets inset the bar by 10 units from both its left and right edges.
        resourceBar.GetComponent<RectTransform>().offsetMax = new Vector2(-10, 0);
        resourceBar.GetComponent<RectTransform>().offsetMin = new Vector2(10, 0);
        // Destroying the object removes this panel, so StartGame cannot run twice.
        Destroy(this.gameObject);
    }

}
