/*
 * Runs a Unity menu scene. Start looks up its panels by name, and button handlers then show one
 * panel group at a time and send GameSparks requests for login, registration, the store, friends,
 * matchmaking, challenges and leaderboards. Each server call is asynchronous and changes the UI
 * only in its callback, so every handler returns before its result arrives. GameSparks is loaded
 * in the background at Start and held until changeToGamescene or StartMultiPlayerGame lets it
 * activate. The Offline flag, the selected friend and the running search live in fields that later
 * clicks read, and Return closes panels by walking an ordered chain of checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameSparks.Core;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;

public class UI : MonoBehaviour
{
	/// <summary>
	/// Found, or created, in Start. This class writes the player name, the multiplayer flag and the
	/// difficulty into it and calls its score upload.
	/// </summary>
	private NetworkScript network;

	/// <summary>
	/// Backing value for Offline. It is serialized so it can be preset in the Inspector;
	/// StartOffline sets it and a successful login clears it.
	/// </summary>
	[SerializeField]
	private bool offline;



	/// <summary>
	/// Prefab that Start instantiates only when no object named NetworkManager exists yet.
	/// </summary>
	public GameObject networkManager;
	/// <summary>
	/// When true, TryToLogin saves the typed user name. ToggleRememberUsername flips it, and
	/// RememberAccount restores it from the RememberAccount preference.
	/// </summary>
	public bool rememberAccountName;


	/// <summary>
	/// These public references are filled by name lookups in Start, so they are kept out of
	/// serialization.
	/// </summary>
	[System.NonSerialized]
	public GameObject returnButton;
	[System.NonSerialized]
	public GameObject buttons;
	[System.NonSerialized]
	public GameObject menuWindows;
	[System.NonSerialized]
	public GameObject leaderboardMenu;
	[System.NonSerialized]
	public GameObject settings;
	[System.NonSerialized]
	public GameObject credits;
	[System.NonSerialized]
	public GameObject loginMenu;
	GameObject teamInspector;
	GameObject teamMenu;
	GameObject creditsButton;
	[System.NonSerialized]
	public GameObject multiplayerMenu;

	[System.NonSerialized]
	public GameObject friendsWindow;
	[System.NonSerialized]
	public GameObject findFriendsWindow;


	GameObject findingMatchWindow;
	GameObject cancelSearchButton;
	GameObject matchFoundWindow;
	GameObject difficultyWindow;
	GameObject playGameWindow;
	Text opponentNameText;
	GameObject startGameText;
	GameObject matchFoundText;
	GameObject helpWindow;
	GameObject failWindow;
	GameObject listOfFriends;
	ScrollRect friendsList;
	GameObject challengeFriendButton;
	GameObject removeFriendButton;
	GameObject sendFriendRequest;
	GameObject friendsListContent;
	ScrollRect leaderboard;
	GameObject addFriendInputField;
	GameObject checkMark;
	GameObject checkBox;
	GameObject storeButton;
	GameObject storeWindow;
	GameObject storeTeamPanel;
	GameObject storeDiamondsPanel;
	GameObject storeMenuBtns;
	GameObject storeBuyDiamondsBtn;
	GameObject storeProphetPreview;
	GameObject offlineHighscores;
	Text offlineBestNormal;
	Text offlineBestHard;
	Text offlineBestImpossible;


	Text currenyText;
	Text failText;
	Text accountName;

	Text myRank;
	Text myName;
	Text myScore;




	Button hardButton;
	Button impossibleButton;
	Button normalButton;

	/// <summary>
	/// Prefab cloned once per friend by MakeFriendsList. Child 0 gets the name text and child 1
	/// gets the online status text.
	/// </summary>
	public GameObject friendHolder;

	/// <summary>
	/// Whatever the Inspector assigns here is replaced in Start by the lookup of the active object
	/// named CreateAccount.
	/// </summary>
	public GameObject createAccount;

	/// <summary>
	/// Form values read by TryToLogin and RegisterAccount. RegisterAccount sets displayName to a
	/// copy of userName.
	/// </summary>
	string displayName;
	string password;
	string userName;

	/// <summary>
	/// Friend picked in the list through SelectName. ChallengeFriend treats an empty id as no
	/// selection, while RemoveFriend sends whatever id is held.
	/// </summary>
	string targetName = string.Empty;
	string targetID = string.Empty;

	/// <summary>
	/// Instance id of the last challenge created by ChallengeFriend.
	/// </summary>
	string challengeID = string.Empty;


	/// <summary>
	/// Set by the Find*Match methods so that CancelSearch cancels the matching short code. It is
	/// emptied again after a cancel.
	/// </summary>
	string currentSearch = string.Empty;

	/// <summary>
	/// Handle of the GameScene load started by LoadLevel. Scene activation stays held until a start
	/// method sets allowSceneActivation.
	/// </summary>
	AsyncOperation async;

	/// <summary>
	/// Handle of the challenge-polling coroutine started after login, kept so LogOut can stop it.
	/// </summary>
	Coroutine challengeCheck;

	/// <summary>
	/// Chooses between the single-player and multiplayer short codes in the Get*Leaderboard
	/// methods.
	/// </summary>
	bool multiplayerLeaderboard;
	/// <summary>
	/// Store panel that Return shows again when it closes the diamonds panel. Only
	/// ActivateStoreDiamondsWindow sets it.
	/// </summary>
	GameObject storeReturnTo;
	public bool Offline {
		get{ return offline; }
		set{ offline = value; }
	}
	/// <summary>
	/// Makes sure the shared NetworkScript exists, caches every panel, resets scroll positions and
	/// hides everything, then shows either the main buttons or the login menu. Lookups must come
	/// before any hiding, because GameObject.Find returns only active objects. Start also starts
	/// the scene preload and the connection label refresh, and it subscribes to the no-match
	/// message.
	/// </summary>
	void Start ()
	{
		// The clone is renamed to the prefab's name so that it loses the "(Clone)" suffix Unity
		// adds. The lookup just below, and this check on a later load of the menu, can then find
		// it, provided the prefab itself is named NetworkManager.
		if (GameObject.Find ("NetworkManager") == null) {
			GameObject network = Instantiate (networkManager) as GameObject;
			network.name = networkManager.name;
		}
		network = GameObject.Find ("NetworkManager").GetComponent<NetworkScript> ();

		// transform.Find also reaches inactive children, so these two panels can start hidden. The
		// GameObject.Find calls below need their objects to be active when the scene starts.
		teamMenu = transform.Find ("TeamMenu").gameObject;
		teamInspector = transform.Find ("TeamInspector").gameObject;
		buttons = GameObject.Find ("Buttons");
		returnButton = GameObject.Find ("ReturnButton");
		settings = GameObject.Find ("SettingsMenu");
		leaderboardMenu = GameObject.Find ("LeaderboardMenu");
		credits = GameObject.Find ("CreditsMenu");
		creditsButton = GameObject.Find ("CreditsButton");
		loginMenu = GameObject.Find ("LoginMenu");
		createAccount = GameObject.Find ("CreateAccount");
		multiplayerMenu = GameObject.Find ("MultiplayerMenu");
		findingMatchWindow = GameObject.Find ("FindingMatch");
		cancelSearchButton = GameObject.Find ("CancelSearchButton");
		matchFoundWindow = GameObject.Find ("MatchFound");
		difficultyWindow = GameObject.Find ("DifficultyWindow");
		playGameWindow = GameObject.Find ("PlayGameMenu");
		opponentNameText = GameObject.Find ("OpponentText").GetComponent<Text> ();
		startGameText = GameObject.Find ("StartingGameNoticeText");
		matchFoundText = GameObject.Find ("MatchFoundText");
		storeWindow = GameObject.Find ("StoreMenu");
		failWindow = GameObject.Find ("FailWindow");
		helpWindow = GameObject.Find ("HelpMenu");
		storeButton = GameObject.Find ("StoreButton");

		currenyText = GameObject.Find ("CurrencyAmount").GetComponent<Text> ();
		failText = GameObject.Find ("FailText").GetComponent<Text> ();
		accountName = GameObject.Find ("AccountName").GetComponent<Text> ();
		friendsWindow = GameObject.Find ("FriendsWindow");
		findFriendsWindow = GameObject.Find ("FindFriendsWindow");
		listOfFriends = GameObject.Find ("ListOfFriends");
		challengeFriendButton = GameObject.Find ("ChallengeButton");
		sendFriendRequest = GameObject.Find ("AddFriendButton");
		removeFriendButton = GameObject.Find ("RemoveFriendButton");
		leaderboard = GameObject.Find ("LeaderboardPanel").GetComponent<ScrollRect> ();

		friendsList = GameObject.Find ("FriendsScrollPanel").GetComponent<ScrollRect> ();
		normalButton = GameObject.Find ("NormalButton").GetComponent<Button> ();
		hardButton = GameObject.Find ("HardButton").GetComponent<Button> ();
		impossibleButton = GameObject.Find ("ImpossibleButton").GetComponent<Button> ();
		// Walks the full child path to the scroll content that MakeFriendsList empties and
		// refills.
		friendsListContent = transform.Find ("MenuWindows").Find ("FriendsWindow").Find ("FriendsList").Find ("FriendsScrollPanel").Find ("FriendsPanel").gameObject;
		addFriendInputField = GameObject.Find ("InputFriendNameField");
		myRank = GameObject.Find ("MyRank").GetComponent<Text> ();
		myName = GameObject.Find ("MyName").GetComponent<Text> ();
		myScore = GameObject.Find ("MyScore").GetComponent<Text> ();
		checkMark = GameObject.Find ("Checkmark");
		checkBox = GameObject.Find ("CheckBox");

		// Store sub-panels are searched under the store window's transform, which works whether or
		// not they are active.
		storeTeamPanel = storeWindow.transform.Find ("BuyTeamBtns").gameObject;
		storeDiamondsPanel = storeWindow.transform.Find ("DiamondsPanel").gameObject;
		storeMenuBtns = storeWindow.transform.Find ("StoreButtons").gameObject;
		storeBuyDiamondsBtn = storeWindow.transform.Find ("BuyCurrency").gameObject;
		storeProphetPreview = storeWindow.transform.Find ("ProphetPreview").gameObject;
		offlineHighscores = transform.Find ("MenuWindows").transform.Find ("LocalHighscores").gameObject;
		// In each result row, the score text is the third child (index 2).
		offlineBestNormal = offlineHighscores.transform.Find ("Results").Find ("BestNormalGame").GetChild (2).GetComponent<Text> ();
		offlineBestHard = offlineHighscores.transform.Find ("Results").Find ("BestHardGame").GetChild (2).GetComponent<Text> ();
		offlineBestImpossible = offlineHighscores.transform.Find ("Results").Find ("BestImpossibleGame").GetChild (2).GetComponent<Text> ();

		// A normalized vertical position of 1 scrolls a list to its top.
		leaderboard.verticalNormalizedPosition = 1;
		friendsList.verticalNormalizedPosition = 1;
		// The currency request goes out before any login is known. Its callback leaves the counter
		// and the store buttons unchanged if the reply has errors.
		UpdateCurrency ();

		// Hiding comes only after every lookup. If a SetActive(false) moved above its
		// GameObject.Find, that lookup would return null.
		returnButton.SetActive (false);
		leaderboardMenu.SetActive (false);
		settings.SetActive (false);
		credits.SetActive (false);
		createAccount.SetActive (false);
		buttons.SetActive (false);
		multiplayerMenu.SetActive (false);
		creditsButton.SetActive (false);
		cancelSearchButton.SetActive (false);
		findingMatchWindow.SetActive (false);
		matchFoundWindow.SetActive (false);
		startGameText.SetActive (false);
		difficultyWindow.SetActive (false);
		playGameWindow.SetActive (false);
		helpWindow.SetActive (false);
		storeWindow.SetActive (false);
		failWindow.SetActive (false);
		loginMenu.SetActive (false);
		findFriendsWindow.SetActive (false);
		friendsWindow.SetActive (false);
		// A session that is already authenticated goes straight to the main buttons. Otherwise the
		// login menu opens with the remembered name filled in.
		if (GS.Authenticated) {
			print ("we have a connection");
			StartCoroutine (OnlineOrNot ());
			buttons.SetActive (true);
		} else {
			loginMenu.SetActive (true);
			RememberAccount ();
		}
		// The static listener is removed again in OnDestroy, so it does not keep calling a
		// destroyed menu.
		MatchNotFoundMessage.Listener += NoMatchFound;
		// The preload starts now, so switching to GameScene later needs only activation.
		StartCoroutine (LoadLevel ());
		StartCoroutine (OnlineOrNot ());

		// Each time the menu starts, the multiplayer flag on the shared NetworkScript is reset.
		network.multiplayer = false;
	}

	void OnDestroy ()
	{
		MatchNotFoundMessage.Listener -= NoMatchFound;
	}

	/// <summary>
	/// With allowSceneActivation false, Unity stops the load at progress 0.9 and waits. The loop
	/// polls every 0.02 s until that point and then ends, leaving async ready to activate.
	/// </summary>
	IEnumerator LoadLevel ()
	{
		async = SceneManager.LoadSceneAsync ("GameScene");
		async.allowSceneActivation = false;
		while (async.progress < 0.9f) { 
			yield return new WaitForSeconds (0.02f);
		}
		yield return null;

	}

	/// <summary>
	/// Loads the scene at build index 3 at once and synchronously, separate from the held GameScene
	/// load.
	/// </summary>
	public void ChangeToTutorial ()
	{
		SceneManager.LoadScene (3);

	}

	/// <summary>
	/// Releases the held GameScene load. This relies on async having been set by LoadLevel, which
	/// Start launches.
	/// </summary>
	public void changeToGamescene ()
	{
		async.allowSceneActivation = true;
	}

	/// <summary>
	/// Shows the match-found text for 1.5 s, then the starting notice for 2 s, then activates
	/// GameScene: 3.5 s in all. It has to be run through StartCoroutine.
	/// </summary>
	public IEnumerator StartMultiPlayerGame ()
	{
		yield return new WaitForSeconds (1.5f);
		matchFoundText.SetActive (false);
		opponentNameText.gameObject.SetActive (false);
		startGameText.SetActive (true);
		yield return new WaitForSeconds (2f);
		async.allowSceneActivation = true;
	}

	/// <summary>
	/// Registration opens only while GameSparks reports itself available. Otherwise the failure
	/// window explains why.
	/// </summary>
	public void SetCreateAccountActive ()
	{
		if (GS.Available) {
			createAccount.SetActive (true);
			buttons.SetActive (false);
			leaderboardMenu.SetActive (false);
			settings.SetActive (false);
			credits.SetActive (false);
			loginMenu.SetActive (false);
			returnButton.SetActive (true);
		} else {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		}
	}

	/// <summary>
	/// Reads the login form, stores or clears the remembered name, then sends an authentication
	/// request. All menu changes happen in the callback, after this method has returned.
	/// </summary>
	public void TryToLogin ()
	{
		userName = GameObject.Find ("UsernameInputText").GetComponent<Text> ().text;
		password = GameObject.Find ("PasswordInput").GetComponent<InputField> ().text;

		bool acceptedLogin = false;

		string userId = string.Empty;

		// The name is saved before the server answers, so it is remembered even when the login
		// then fails.
		if (rememberAccountName) {
			PlayerPrefs.SetString ("AccountName", userName);
		} else {
			PlayerPrefs.SetString ("AccountName", string.Empty);
		}



		if (GS.Available) {
			new AuthenticationRequest ().SetPassword (password).SetUserName (userName).Send ((response) => {
				string authToken = response.AuthToken;
				string sPlayerName = response.DisplayName;
				bool? newPlayer = response.NewPlayer;
				GSData scriptData = response.ScriptData;
				AuthenticationResponse._Player switchSummary = response.SwitchSummary;
				userId = response.UserId;
				// The DETAILS error value picks the message. LOCKED and UNRECOGNISED get their own
				// texts, and any other error is reported as no connection.
				if (response.HasErrors && response.Errors.GetString ("DETAILS") == "LOCKED") {
					failWindow.SetActive (true);
					failText.text = "Too many login attempts, try again in a few moments";
				} else if (response.HasErrors && response.Errors.GetString ("DETAILS") == "UNRECOGNISED") {
					failWindow.SetActive (true);
					failText.text = "Incorrect password or username";
				} else if (response.HasErrors) {
					failWindow.SetActive (true);
					failText.text = "No internet connection found";
				} else {

					// On success, offline mode is turned off and the main buttons appear. The
					// steps then run in order: record the display name, send buffered diamonds,
					// upload the single-player score, copy owned teams into PlayerPrefs and start
					// the challenge poll.
					acceptedLogin = true;
					Offline = false;
					createAccount.SetActive (false);
					buttons.SetActive (true);
					leaderboardMenu.SetActive (false);
					settings.SetActive (false);
					credits.SetActive (false);
					loginMenu.SetActive (false);
					returnButton.SetActive (false);
					creditsButton.SetActive (true);

					network.playerName = sPlayerName;
					accountName.text = "Logged in as " + network.playerName;
					GivePlayerBufferedDiamonds ();
					network.SaveSingleplayerScore ();
					UpdatePlayerprefsTeam ();
					challengeCheck = StartCoroutine (CheckIfChallenged ());
				}

			});
		} else {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		}





	}

	/// <summary>
	/// Sends diamonds buffered in PlayerPrefs to the server through the diamondHandler event.
	/// PlayerPrefs.GetInt returns 0 for a missing key, so an empty buffer sends an amount of 0.
	/// </summary>
	public void GivePlayerBufferedDiamonds ()
	{
		int bufferedDiamonds = PlayerPrefs.GetInt ("diamondsBuffer");

		new LogEventRequest ().SetEventKey ("diamondHandler").SetEventAttribute ("amount", bufferedDiamonds).Send ((response) => {
			if (!response.HasErrors) {
				
				// The buffer is cleared only once the server accepts the amount. After an error it
				// stays, so the next login sends it again.
				PlayerPrefs.SetInt ("diamondsBuffer",0);
				
			} else {
				Debug.Log ("Could not give Buffered diamonds");
			}
		});

	}




	/// <summary>
	/// Enters offline mode at the main buttons. The multiplayer button is disabled with a notice
	/// until LogOut restores it.
	/// </summary>
	public void StartOffline ()
	{
		Offline = true;
		createAccount.SetActive (false);
		buttons.SetActive (true);
		leaderboardMenu.SetActive (false);
		settings.SetActive (false);
		credits.SetActive (false);
		loginMenu.SetActive (false);
		returnButton.SetActive (false);
		creditsButton.SetActive (true);

		playGameWindow.transform.Find ("MultiplayerButton").GetComponent<Button> ().interactable = false;
		playGameWindow.transform.Find ("MultiplayerButton").transform.Find ("Disclaimer").GetComponent<Text> ().text = "Not available offline";

	}

	/// <summary>
	/// Copies ownership of four teams from the account's virtual goods into PlayerPrefs as 1 or 0.
	/// Any count other than exactly 1 stores 0. UpdateOwnedTeamsStore reads these keys.
	/// </summary>
	void UpdatePlayerprefsTeam ()
	{
		new AccountDetailsRequest ().Send ((response) => {
			if (!response.HasErrors) {
				if (response.VirtualGoods.GetInt ("orc") == 1) {
					PlayerPrefs.SetInt ("OrcOwned", 1);
				} else {
					PlayerPrefs.SetInt ("OrcOwned", 0);
				}
				if (response.VirtualGoods.GetInt ("nature") == 1) {
					PlayerPrefs.SetInt ("NatureOwned", 1);
				} else {
					PlayerPrefs.SetInt ("NatureOwned", 0);
				}
				if (response.VirtualGoods.GetInt ("undead") == 1) {
					PlayerPrefs.SetInt ("UndeadOwned", 1);
				} else {
					PlayerPrefs.SetInt ("UndeadOwned", 0);
				}
				if (response.VirtualGoods.GetInt ("prophet") == 1) {
					PlayerPrefs.SetInt ("ProphetOwned", 1);
				} else {
					PlayerPrefs.SetInt ("ProphetOwned", 0);
				}
			} else {
				Debug.Log ("error");
			}
		});
	}

	/// <summary>
	/// Registers with the same form that login uses, and the user name doubles as the display name.
	/// On success it returns to the login menu so the player can sign in.
	/// </summary>
	public void RegisterAccount ()
	{
		


		userName = GameObject.Find ("UsernameInputText").GetComponent<Text> ().text;
		password = GameObject.Find ("PasswordInput").GetComponent<InputField> ().text;


		displayName = userName;

		if (GS.Available) {
			// Every server error is shown as the name being in use. When both fields are empty,
			// only the username message appears, because that branch is checked first.
			if (userName != string.Empty && password != string.Empty && displayName != string.Empty) {

				new RegistrationRequest ().SetDisplayName (displayName).SetPassword (password).SetUserName (userName).Send ((response) => {
					string authToken = response.AuthToken;
					string sPlayerName = response.DisplayName;
					bool? newPlayer = response.NewPlayer;
					GSData scriptData = response.ScriptData;
					RegistrationResponse._Player switchSummary = response.SwitchSummary;
					string userId = response.UserId;
					if (response.HasErrors) {
						failWindow.SetActive (true);
						failText.text = "Username is alredy in use";
					} else {

						createAccount.SetActive (false);
						buttons.SetActive (false);
						leaderboardMenu.SetActive (false);
						settings.SetActive (false);
						credits.SetActive (false);
						loginMenu.SetActive (true);
						returnButton.SetActive (false);
					}

				});
			} else if (userName == string.Empty) {
				failWindow.SetActive (true);
				failText.text = "Input username";

			} else if (password == string.Empty) {
				failWindow.SetActive (true);
				failText.text = "Input password";

			}
		} else {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		}


	}

	/// <summary>
	/// Replaces the team list with the unit inspector. Return later decides where to go based on
	/// whether the store is also open.
	/// </summary>
	public void ActivateTeamInspector ()
	{
		teamMenu.SetActive (false);
		teamInspector.SetActive (true);
		returnButton.SetActive (true);
	}

	public void ActivateTeamMenu ()
	{
		teamMenu.SetActive (true);
		helpWindow.SetActive (false);
		returnButton.SetActive (true);
	}

	/// <summary>
	/// Multiplayer opens only while GameSparks is available.
	/// </summary>
	public void ActivateMultiplayerWindow ()
	{
		if (GS.Available) {
			playGameWindow.SetActive (false);
			multiplayerMenu.SetActive (true);
			returnButton.SetActive (true);
		} else {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		}
	}

	public void ActivateDifficultyWindow ()
	{

		multiplayerMenu.SetActive (false);
		difficultyWindow.SetActive (true);
		returnButton.SetActive (true);
	}

	public void ActivateSettingsWindows ()
	{
		settings.SetActive (true);
		buttons.SetActive (false);
		returnButton.SetActive (true);
	}

	public void ActivateHelpWindow ()
	{
		buttons.SetActive (false);
		returnButton.SetActive (true);
		helpWindow.SetActive (true);
	}

	public void ActivateCreditsWindow ()
	{
		helpWindow.SetActive (false);
		buttons.SetActive (false);
		settings.SetActive (false);
		storeWindow.SetActive (false);
		multiplayerMenu.SetActive (false);
		findingMatchWindow.SetActive (false);
		leaderboardMenu.SetActive (false);
		difficultyWindow.SetActive (false);
		returnButton.SetActive (true);
		credits.SetActive (true);

	}

	public void ActivatePlayGameWindow ()
	{

		buttons.SetActive (false);
		returnButton.SetActive (true);
		playGameWindow.SetActive (true);
	}

	/// <summary>
	/// Each time the friends window opens, the list is fetched again from the server.
	/// </summary>
	public void ActivateFriendsWindow ()
	{

		multiplayerMenu.SetActive (false);
		findFriendsWindow.SetActive (false);

		friendsWindow.SetActive (true);
		GetFriendslist ();
	}

	/// <summary>
	/// The return button is hidden while searching for friends. Return's branch for this window
	/// shows it again.
	/// </summary>
	public void ActivateFindFriendsWindow ()
	{

		friendsWindow.SetActive (false);
		returnButton.SetActive (false);
		findFriendsWindow.SetActive (true);

	}

	/// <summary>
	/// Three outcomes: open the store and refresh the diamond count, report no connection while in
	/// online mode, or report that the store is not available offline.
	/// </summary>
	public void ActivateStoreWindow ()
	{
		if (GS.Available && !Offline) {
			buttons.SetActive (false);
			returnButton.SetActive (true);
			storeWindow.SetActive (true);
			storeMenuBtns.SetActive (true);
			UpdateCurrency ();
		} else if (!Offline) {
			failWindow.SetActive (true);
			failText.text = "No internet connection found";
		} else {
			failWindow.SetActive (true);
			failText.text = "Not available offline";
		}

	}

	public void ActivateStoreTeamWindow ()
	{
		storeMenuBtns.SetActive (false);
		storeTeamPanel.SetActive (true);

	}

	/// <summary>
	/// Sets up each team's buy button from the PlayerPrefs ownership flags and the diamond count.
	/// Owned teams show "Owned" and unlocked art. Unowned teams show "BUY", and the button works
	/// only when diamonds reach that team's price: 1000, 2000, 3000 or 5000. Example: with 2500
	/// diamonds and nothing owned, Orcs and Nature can be bought, while Undead and Prophet stay
	/// disabled.
	/// </summary>
	public void UpdateOwnedTeamsStore (int diamonds)
	{
		Transform orcs = storeTeamPanel.transform.Find ("Orcs");
		Transform orcsButton = orcs.transform.Find ("BuyBtn");
		Transform nature = storeTeamPanel.transform.Find ("Nature");
		Transform natureButton = nature.transform.Find ("BuyBtn");
		Transform undeads = storeTeamPanel.transform.Find ("Undead");
		Transform undeadButton = undeads.transform.Find ("BuyBtn");
		Transform prophet = storeTeamPanel.transform.Find ("Prophet");
		Transform prophetButton = prophet.transform.Find ("BuyBtn");
		if (PlayerPrefs.GetInt ("OrcOwned") == 1) {
			orcsButton.GetComponent<Button> ().interactable = false;
			orcsButton.GetChild (0).GetComponent<Text> ().text = "Owned";
			orcs.Find ("Lock").gameObject.SetActive (false);
			orcs.Find ("Unlocked").gameObject.SetActive (true);
		} else {
			if (diamonds < 1000) {
				orcsButton.GetComponent<Button> ().interactable = false;
			} else {
				orcsButton.GetComponent<Button> ().interactable = true;
			}
			orcsButton.GetChild (0).GetComponent<Text> ().text = "BUY";
			orcs.Find ("Lock").gameObject.SetActive (true);
			orcs.Find ("Unlocked").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetInt ("NatureOwned") == 1) {
			natureButton.GetComponent<Button> ().interactable = false;
			natureButton.GetChild (0).GetComponent<Text> ().text = "Owned";
			nature.Find ("Lock").gameObject.SetActive (false);
			nature.Find ("Unlocked").gameObject.SetActive (true);
		} else {
			if (diamonds < 2000) {
				natureButton.GetComponent<Button> ().interactable = false;
			} else {
				natureButton.GetComponent<Button> ().interactable = true;
			}
			natureButton.GetChild (0).GetComponent<Text> ().text = "BUY";
			nature.Find ("Lock").gameObject.SetActive (true);
			nature.Find ("Unlocked").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetInt ("UndeadOwned") == 1) {
			undeadButton.GetComponent<Button> ().interactable = false;
			undeadButton.GetChild (0).GetComponent<Text> ().text = "Owned";
			undeads.Find ("Lock").gameObject.SetActive (false);
			undeads.Find ("Unlocked").gameObject.SetActive (true);
		} else {
			if (diamonds < 3000) {
				undeadButton.GetComponent<Button> ().interactable = false;
			} else {
				undeadButton.GetComponent<Button> ().interactable = true;
			}
			undeadButton.GetChild (0).GetComponent<Text> ().text = "BUY";
			undeads.Find ("Lock").gameObject.SetActive (true);
			undeads.Find ("Unlocked").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetInt ("ProphetOwned") == 1) {
			prophetButton.GetComponent<Button> ().interactable = false;
			prophetButton.GetChild (0).GetComponent<Text> ().text = "Owned";
			prophet.Find ("Lock").gameObject.SetActive (false);
			prophet.Find ("Unlocked").gameObject.SetActive (true);
		} else {
			if (diamonds < 5000) {
				prophetButton.GetComponent<Button> ().interactable = false;
			} else {
				prophetButton.GetComponent<Button> ().interactable = true;
			}
			prophetButton.GetChild (0).GetComponent<Text> ().text = "BUY";
			prophet.Find ("Lock").gameObject.SetActive (true);
			prophet.Find ("Unlocked").gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Remembers which panel was visible, the team panel or the main store buttons, in
	/// storeReturnTo, so Return can bring it back.
	/// </summary>
	public void ActivateStoreDiamondsWindow ()
	{
		if (storeTeamPanel.activeSelf) {
			storeTeamPanel.SetActive (false);
			storeReturnTo = storeTeamPanel;
		} else {
			storeMenuBtns.SetActive (false);
			storeReturnTo = storeMenuBtns;
		}
		storeBuyDiamondsBtn.SetActive (false);
		storeDiamondsPanel.SetActive (true);
	}

	/// <summary>
	/// Shows any text in the shared failure window. Other handlers use it for status and success
	/// messages too.
	/// </summary>
	public void MessageWindow (string message)
	{
		failWindow.SetActive (true);
		failText.text = message;
	}

	/// <summary>
	/// For an authenticated online session, uploads the single-player score and then loads the
	/// normal leaderboard. In offline mode it shows local best scores instead. The offline field
	/// and the Offline property hold the same value.
	/// </summary>
	public void ActivateLeaderboardWindow ()
	{

		returnButton.SetActive (true);
		buttons.SetActive (false);
		if (GS.Authenticated && !offline) {
			network.SaveSingleplayerScore ();
			leaderboardMenu.SetActive (true);
			GetNormalLeaderboard ();
		} else if (!Offline) {
			MessageWindow ("No internet connection found");
		} else {
			offlineHighscores.SetActive (true);
			GetOfflineLeaderboard ();
		}

	}

	/// <summary>
	/// Fetches the diamond count, writes it to the currency label and passes it to
	/// UpdateOwnedTeamsStore. The cast fails unless the account has a diamonds currency entry.
	/// </summary>
	void UpdateCurrency ()
	{
		new AccountDetailsRequest ().Send ((response) => {
			if (response.HasErrors) {
				return;
			}
			int diamonds = (int)response.Currencies.GetInt ("diamonds");
			currenyText.text = diamonds.ToString ();
			UpdateOwnedTeamsStore (diamonds);
		});
	}

	/// <summary>
	/// If remembering is switched on, sets the flag, ticks the checkbox and puts the saved name
	/// into the UsernameInput field.
	/// </summary>
	void RememberAccount ()
	{
		if (PlayerPrefs.GetInt ("RememberAccount") == 1) {
			loginMenu.SetActive (true);
			checkMark.SetActive (true);
			rememberAccountName = true;
			GameObject.Find ("UsernameInput").GetComponent<InputField> ().text = PlayerPrefs.GetString ("AccountName");
		} else {
			checkMark.SetActive (false);
		}
	}

	/// <summary>
	/// Flips the remember flag and stores it as 1 or 0. The name itself is saved only when
	/// TryToLogin runs.
	/// </summary>
	public void ToggleRememberUsername ()
	{
		
		if (!rememberAccountName) {
			rememberAccountName = true;
			PlayerPrefs.SetInt ("RememberAccount", 1);
			checkMark.SetActive (true);
		} else {
			rememberAccountName = false;
			PlayerPrefs.SetInt ("RememberAccount", 0);
			checkMark.SetActive (false);
		}
	}

	/// <summary>
	/// Closes one level of UI. The first matching branch wins, so the order of the checks sets the
	/// priority. For example, an inspector opened over the store closes before the store does, and
	/// the prophet preview closes before the team panel. When nothing matches, the main menu state
	/// is restored.
	/// </summary>
	public void Return ()
	{
		
		if (createAccount.activeSelf) {
			createAccount.SetActive (false);
			buttons.SetActive (false);
			leaderboardMenu.SetActive (false);
			settings.SetActive (false);
			returnButton.SetActive (false);
			credits.SetActive (false);
			loginMenu.SetActive (true);
		} else if (multiplayerMenu.activeSelf) {
			multiplayerMenu.SetActive (false);
			playGameWindow.SetActive (true);
		} else if (difficultyWindow.activeSelf) {
			difficultyWindow.SetActive (false);
			multiplayerMenu.SetActive (true);
		} else if (playGameWindow.activeSelf) {
			playGameWindow.SetActive (false);
			returnButton.SetActive (false);
			buttons.SetActive (true);
		} else if (teamInspector.activeSelf && storeWindow.activeSelf) {
			teamInspector.SetActive (false);
			// Whenever the inspector closes, ActivateAll is called on the UnitFillerScript under
			// ScrollPanel/UnitHolder.
			teamInspector.transform.Find ("ScrollPanel").transform.Find ("UnitHolder").GetComponent<UnitFillerScript> ().ActivateAll ();
		} else if (storeWindow.activeSelf && storeMenuBtns.activeSelf) {
			storeWindow.SetActive (false);
			returnButton.SetActive (false);
			buttons.SetActive (true);
		} else if (teamInspector.activeSelf) {
			teamInspector.SetActive (false);
			teamMenu.SetActive (true);
			teamInspector.transform.Find ("ScrollPanel").transform.Find ("UnitHolder").GetComponent<UnitFillerScript> ().ActivateAll ();
		} else if (teamMenu.activeSelf) {
			teamMenu.SetActive (false);
			helpWindow.SetActive (true);
		} else if (friendsWindow.activeSelf) {
			friendsWindow.SetActive (false);
			multiplayerMenu.SetActive (true);
		} else if (findFriendsWindow.activeSelf) {
			friendsWindow.SetActive (true);
			findFriendsWindow.SetActive (false);
			returnButton.SetActive (true);
		} else if (storeDiamondsPanel.activeSelf) {
			storeDiamondsPanel.SetActive (false);
			storeReturnTo.SetActive (true);
			storeBuyDiamondsBtn.SetActive (true);
		} else if(storeTeamPanel.activeSelf && !storeProphetPreview.activeSelf){
			storeTeamPanel.SetActive(false);
			storeMenuBtns.SetActive(true);
		} else if(storeProphetPreview.activeSelf){
			storeProphetPreview.SetActive(false);
		}
		else {
			// Fallback reset to the main buttons with every other window hidden.
			helpWindow.SetActive (false);
			createAccount.SetActive (false);
			buttons.SetActive (true);
			leaderboardMenu.SetActive (false);
			settings.SetActive (false);
			returnButton.SetActive (false);
			credits.SetActive (false);
			creditsButton.SetActive (true);
			storeButton.SetActive (true);
			loginMenu.SetActive (false);
			multiplayerMenu.SetActive (false);
			offlineHighscores.SetActive (false);
		
		}


	}

	/// <summary>
	/// Online, this resets the GameSparks connection, refills the remembered name and stops the
	/// challenge poll. Offline, it re-enables the multiplayer button. Both paths end at the login
	/// menu with multiplayer off.
	/// </summary>
	public void LogOut ()
	{
		if (!Offline) {
			GS.Reset ();

			RememberAccount ();
			if (challengeCheck != null) {
				StopCoroutine (challengeCheck);
				challengeCheck = null;
			}
		} else {
			playGameWindow.transform.Find ("MultiplayerButton").transform.Find ("Disclaimer").GetComponent<Text> ().text = "COMING SOON";
			playGameWindow.transform.Find ("MultiplayerButton").GetComponent<Button> ().interactable = true;
		}
		buttons.SetActive (false);
		creditsButton.SetActive (false);
		network.multiplayer = false;
		loginMenu.SetActive (true);
	}

	/// <summary>
	/// Shows the searching state, records "normal" for CancelSearch and starts matchmaking with
	/// skill 1.
	/// </summary>
	public void FindNormalMatch ()
	{
		
		difficultyWindow.SetActive (false);
		returnButton.SetActive (false);
		creditsButton.SetActive (false);
		cancelSearchButton.SetActive (true);
		findingMatchWindow.SetActive (true);
		currentSearch = "normal";
		// The three searches write difficulties 1, 1.2 and 1.5 and send skills 1, 2 and 3.
		network.Difficulty = 1;
		new MatchmakingRequest ()
			.SetMatchShortCode ("normalmatch")
			.SetSkill (1)
			.Send ((response) => {
			GSData scriptData = response.ScriptData;

			// Errors are only printed. The searching window stays up until NoMatchFound,
			// MatchFound or CancelSearch changes it.
			if (response.HasErrors) {
				print (response.Errors.JSON.ToString ());
			}
		});

	}

	public void FindHardMatch ()
	{
		difficultyWindow.SetActive (false);
		returnButton.SetActive (false);
		creditsButton.SetActive (false);
		cancelSearchButton.SetActive (true);
		findingMatchWindow.SetActive (true);
		currentSearch = "hard";
		network.Difficulty = 1.2f;
		new MatchmakingRequest ()
			.SetMatchShortCode ("hardmatch")
			.SetSkill (2)
			.Send ((response) => {
			GSData scriptData = response.ScriptData;

			if (response.HasErrors) {
				print (response.Errors.JSON.ToString ());
			}
		});
	}

	public void FindImpossibleMatch ()
	{
		difficultyWindow.SetActive (false);
		returnButton.SetActive (false);
		creditsButton.SetActive (false);
		cancelSearchButton.SetActive (true);
		findingMatchWindow.SetActive (true);
		currentSearch = "impossible";
		network.Difficulty = 1.5f;
		new MatchmakingRequest ()
			.SetMatchShortCode ("impossiblematch")
			.SetSkill (3)
			.Send ((response) => {
			GSData scriptData = response.ScriptData;

			if (response.HasErrors) {
				print (response.Errors.JSON.ToString ());
			}
		});

	}

	/// <summary>
	/// Runs when a MatchNotFoundMessage arrives through the listener added in Start. It returns the
	/// menu to the multiplayer window and reports the result.
	/// </summary>
	void NoMatchFound (MatchNotFoundMessage message)
	{

		cancelSearchButton.SetActive (false);
		findingMatchWindow.SetActive (false);
		multiplayerMenu.SetActive (true);
		returnButton.SetActive (true);
		creditsButton.SetActive (true);
		failWindow.SetActive (true);
		failText.text = "No opponent found for this difficulty";

	}

	/// <summary>
	/// Replaces the searching window with the match-found window and shows the given opponent name.
	/// </summary>
	public void MatchFound (string name)
	{
		
		findingMatchWindow.SetActive (false);
		cancelSearchButton.SetActive (false);
		matchFoundWindow.SetActive (true);
		opponentNameText.text = name;
	}

	/// <summary>
	/// Checks availability once a second. After the first failure it shows "Lost Connection" and
	/// stops checking.
	/// </summary>
	IEnumerator Disconnected ()
	{
		while (true) {
			
			if (!GS.Available) {
				failWindow.SetActive (true);
				failText.text = "Lost Connection";
				break;
			}
			yield return new WaitForSeconds (1);
		}
	}

	/// <summary>
	/// Restores the multiplayer menu and cancels the search named in currentSearch.
	/// </summary>
	public void CancelSearch ()
	{
		cancelSearchButton.SetActive (false);
		findingMatchWindow.SetActive (false);
		returnButton.SetActive (true);
		multiplayerMenu.SetActive (true);
		creditsButton.SetActive (true);
		if (currentSearch == "hard") {
			
			new MatchmakingRequest ()
				.SetAction ("cancel")
				.SetMatchShortCode ("hardmatch")
				.Send ((response) => {
				GSData scriptData = response.ScriptData;

				if (response.HasErrors) {
					print (response.Errors.JSON.ToString ());
				}
			});
		} else if (currentSearch == "normal") {
			
			new MatchmakingRequest ()
				.SetAction ("cancel")
				.SetMatchShortCode ("normalmatch")
				.Send ((response) => {
				GSData scriptData = response.ScriptData;

				if (response.HasErrors) {
					print (response.Errors.JSON.ToString ());
				}
			});

		} else {
			new MatchmakingRequest ()
				.SetAction ("cancel")
				.SetMatchShortCode ("impossiblematch")
				.Send ((response) => {
				GSData scriptData = response.ScriptData;

				if (response.HasErrors) {
					print (response.Errors.JSON.ToString ());
				}
			});
		}
		currentSearch = string.Empty;
	}

	/// <summary>
	/// Creates a two-player challenge for the selected friend. It starts automatically once both
	/// players have joined.
	/// </summary>
	public void ChallengeFriend ()
	{
		if (targetID != string.Empty) {
			List<string> challengedUsers = new List<string> ();
			challengedUsers.Add (targetID);
			new CreateChallengeRequest () 
				.SetChallengeShortCode ("friendChallenge") 
				.SetChallengeMessage (network.playerName + " has challenged you to a match!")
				.SetMaxPlayers (2) 
				.SetMinPlayers (2)
				.SetUsersToChallenge (challengedUsers) 
				.SetExpiryTime (System.DateTime.Now.AddMinutes (1)) 
				.SetEndTime (System.DateTime.Now.AddHours (2)) 
				.SetAutoStartJoinedChallengeOnMaxPlayers (true)
				.Send ((response) => {
				if (response.HasErrors) {
					print (response.Errors.JSON.ToString ());
					MessageWindow ("Unable to send " + targetName + " a challenge invite");
				} else {
					MessageWindow ("Challenge invite sent to " + targetName);
					// The id is stored only when creation succeeds.
					challengeID = response.ChallengeInstanceId;
					print (challengeID);

				}
			});
		} else {
			MessageWindow ("You need to select a friend to challenge");
		}
	}

	/// <summary>
	/// Every 3 seconds, lists challenges in the given states and splits the reply JSON, without
	/// quotes, on commas. It runs until LogOut stops it through challengeCheck.
	/// </summary>
	IEnumerator CheckIfChallenged ()
	{
		string[] words = null;
		string challengeOpponent = string.Empty;
		List<string> states = new List<string> (new string[] { "ISSUED","WAITING","RUNNING","RECIEVED","DECLINED"});
		while (true) {

			new ListChallengeRequest ()
				.SetStates (states)
				.Send ((response) => {
				if (response.HasErrors) {
				} else {
					string data = response.JSONString;
					data = data.Replace ("\"", string.Empty);
					words = data.Split (',');
				}
			});

			yield return new WaitForSeconds (3);
		}

	}

	/// <summary>
	/// Every 2 seconds, sets the account label to the player name or to "Lost connection". It never
	/// stops on its own.
	/// </summary>
	IEnumerator OnlineOrNot ()
	{
		while (true) {
			if (GS.Available) {
				accountName.text = "Logged in as " + network.playerName;
			} else {
				accountName.text = "Lost connection";
			}
			yield return new WaitForSeconds (2);

		}


	}

	/// <summary>
	/// Looks up a player by the typed name, pulls an id out of the reply text and sends a friend
	/// request for it. The local userName hides the field of the same name.
	/// </summary>
	public void AddFriend ()
	{
		string userName = (addFriendInputField.GetComponent<Text> ().text);
		new LogEventRequest ()
			.SetEventKey ("findPlayers")
			.SetEventAttribute ("userName", userName)
			.Send ((response) => {
			string playerId = string.Empty;
			if (response.HasErrors) {
				MessageWindow ("No player by that name");
				return;
			} else {
				
				string playerArray = response.JSONString;
				string[] stringArray = null;

				// The id is cut from the fifth comma-separated field: drop 5 characters at the
				// front and 4 at the end, then remove quotes. Example: a 20-character field keeps
				// the characters at indexes 5 to 15.
				stringArray = playerArray.Split (',');
				playerId = stringArray [4];
				playerId = playerId.Substring (5);
				playerId = playerId.Remove (playerId.Length - 4);
				playerId = playerId.Replace ("\"", string.Empty);
			}
			// This runs only after the lookup succeeded, because the error branch returns early.
			new LogEventRequest ()
				.SetEventKey ("friendRequest")
				.SetEventAttribute ("player_id", playerId)
				.Send ((response2) => {
				if (response2.HasErrors) {
					MessageWindow ("No player by that name");
				} 
			});
		});
	}


	/// <summary>
	/// Fetches all friends through the getPlayerFriends event, splits the script data text into
	/// entries and builds parallel lists of ids and names. MakeFriendsList then turns these into
	/// rows.
	/// </summary>
	public void GetFriendslist ()
	{
		string[] friendArray = null;
		List<string> friendNames = new List<string> ();
		List<string> friendIds = new List<string> ();
		new LogEventRequest ()
			.SetEventKey ("getPlayerFriends").SetEventAttribute ("group", "all")
			.Send ((response) => {
			if (response.HasErrors) {
				MessageWindow ("Problem retrieving friends list");
				print (response.Errors.ToString ());
				return;
			} else {
				GSData scriptData = response.ScriptData;
				string friends = scriptData.JSON.ToString ();
				// Drops the first 16 characters and the last 3, then strips quotes and closing
				// braces. The Math.Max keeps Remove from getting a negative index when fewer than
				// 3 characters are left.
				friends = friends.Substring (16);
				friends = friends.Remove (System.Math.Max (friends.Length - 3, 0));
				friends = friends.Replace ("\"", string.Empty);
				friends = friends.Replace ("}", string.Empty);
				friendArray = friends.Split (new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

			}
			foreach (var item in friendArray) {
				string id = string.Empty;
				string name = string.Empty;
				int index = 0;
				// In each entry, text before the first colon is the id, and text between the
				// second and third colons is the name. Example: "id7:x:Ann" gives id "id7" and
				// name "Ann".
				foreach (char c in item) {
					if (c == ':') {
						index++;
					} else if (index == 0) {
						id = id + c;
					} else if (index == 2 && c != '}') {
						name = name + c;
					}
				}
				friendIds.Add (id);
				friendNames.Add (name);

			}
			StartCoroutine (MakeFriendsList (friendNames, friendIds));
		});

	}

	/// <summary>
	/// Called from a friend row's click handler. It sets the target used by ChallengeFriend and
	/// RemoveFriend.
	/// </summary>
	public void SelectName (string newName, string newID)
	{
		targetName = newName;
		targetID = newID;
	}





	/// <summary>
	/// Clears the old rows, then adds one row per name with a click handler and an online-status
	/// lookup, and finally scrolls to the top.
	/// </summary>
	IEnumerator MakeFriendsList (List<string> friends, List<string> friendIds)
	{
		foreach (Transform child in friendsListContent.transform) {
			GameObject.Destroy (child.gameObject);
		}
		// Destroy takes effect at the end of the frame, so the short wait lets the old rows
		// disappear before new ones are added.
		yield return new WaitForSeconds (0.1f);



		foreach (string friend in friends) {
			GameObject afriend = (GameObject)Instantiate (friendHolder, transform.position, Quaternion.identity);
			afriend.transform.parent = friendsListContent.transform;

			afriend.transform.GetChild (0).GetComponent<Text> ().text = friend;
			// IndexOf returns the first match, so two friends with the same name both get the id
			// at the first position.
			int indexer = friends.IndexOf (friend);
			// friend and indexer are new on each iteration, so every row's handler selects its own
			// pair.
			afriend.GetComponent<Button> ().onClick.AddListener (delegate {
				SelectName (friend, friendIds [indexer]);
			});
			// Rows with an empty id skip the status request and keep the prefab's status text.
			if (friendIds [indexer] != string.Empty) {
				new LogEventRequest ()
					.SetEventKey ("onlineStatus").SetEventAttribute ("friend", friendIds [indexer])
					.Send ((response) => {
					if (response.HasErrors) {
						afriend.transform.GetChild (1).GetComponent<Text> ().text = "Unknown";
						afriend.transform.GetChild (1).GetComponent<Text> ().color = Color.grey;
					} else {
						string text = response.JSONString;
						// Any reply text that contains "true" counts as online.
						if (text.Contains ("true")) {
							afriend.transform.GetChild (1).GetComponent<Text> ().text = "Online";
							afriend.transform.GetChild (1).GetComponent<Text> ().color = Color.green;
						} else {
							afriend.transform.GetChild (1).GetComponent<Text> ().text = "Offline";
							afriend.transform.GetChild (1).GetComponent<Text> ().color = Color.red;
						}
					}
				});
			}
		}
		friendsList.verticalNormalizedPosition = 1;
	}

	/// <summary>
	/// Removes the selected friend. The list is reloaded even when the removal failed.
	/// </summary>
	public void RemoveFriend ()
	{
		new LogEventRequest ()
			.SetEventKey ("removeFriend")
			.SetEventAttribute ("player_id", targetID)
			.Send ((response) => {
			if (response.HasErrors) {
				MessageWindow ("Unable to remove " + targetName + " from your friends");
			}
			GetFriendslist ();
		});
	}

	public bool MultiplayerLeaderboardBool {
		get{ return multiplayerLeaderboard; }
		set{ multiplayerLeaderboard = value; }
	}


	/// <summary>
	/// Shows each local best score that exists. Missing keys leave that label as it was.
	/// </summary>
	public void GetOfflineLeaderboard ()
	{
		


		if (PlayerPrefs.HasKey ("BestNormal")) {
			int normalRecord = PlayerPrefs.GetInt ("BestNormal");
			offlineBestNormal.text = normalRecord.ToString ();
		}
		if (PlayerPrefs.HasKey ("BestHard")) {
			int hardRecord = PlayerPrefs.GetInt ("BestHard");
			offlineBestHard.text = hardRecord.ToString ();
		}
		if (PlayerPrefs.HasKey ("BestImpossible")) {
			int impossibleRecord = PlayerPrefs.GetInt ("BestImpossible");
			offlineBestImpossible.text = impossibleRecord.ToString ();
		}
	}

	/// <summary>
	/// Fills up to 10 rows of the leaderboard's first child. Row i gets rank, user name and the
	/// score field in children 0, 1 and 2. Rows past the returned count keep their old text. The
	/// player's own line is refreshed even when the request fails.
	/// </summary>
	public void GetNormalLeaderboard ()
	{

		if (!multiplayerLeaderboard) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_NORMAL")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("SINGLE_NORMAL").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_SINGLE_NORMAL", "SINGLE_NORMAL");

			});
		} else {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_NORMAL")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("MULTI_NORMAL").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_MULTI_NORMAL", "MULTI_NORMAL");

			});
		}
	}

	/// <summary>
	/// Same as the normal board, using the hard short codes and score fields.
	/// </summary>
	public void GetHardLeaderboard ()
	{
		if (!multiplayerLeaderboard) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_HARD")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("SINGLE_HARD").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_SINGLE_HARD", "SINGLE_HARD");

			});
		} else {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_HARD")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("MULTI_HARD").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_MULTI_HARD", "MULTI_HARD");

			});
		}
	}

	/// <summary>
	/// Same as the normal board, using the impossible short codes and score fields.
	/// </summary>
	public void GetImpossibleLeaderboard ()
	{
		
		if (!multiplayerLeaderboard) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_IMPOSSIBLE")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("SINGLE_IMPOSSIBLE").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_SINGLE_IMPOSSIBLE", "SINGLE_IMPOSSIBLE");

			});
		} else {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_IMPOSSIBLE")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("MULTI_IMPOSSIBLE").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_MULTI_IMPOSSIBLE", "MULTI_IMPOSSIBLE");

			});
		}
	}

	/// <summary>
	/// Finds the chosen difficulty from whichever button is non-interactable, checking normal, then
	/// hard, then impossible. If all three are interactable, nothing is requested.
	/// </summary>
	public void MultiplayerLeaderboard ()
	{
		if (!normalButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_NORMAL")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("MULTI_NORMAL").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_MULTI_NORMAL", "MULTI_NORMAL");

			});
		} else if (!hardButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_HARD")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("MULTI_HARD").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_MULTI_HARD", "MULTI_HARD");

			});
		} else if (!impossibleButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_MULTI_IMPOSSIBLE")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("MULTI_IMPOSSIBLE").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_MULTI_IMPOSSIBLE", "MULTI_IMPOSSIBLE");

			});
		}
	}

	/// <summary>
	/// Single-player counterpart of MultiplayerLeaderboard, with the same check of the buttons.
	/// </summary>
	public void SingleplayerLeaderboard ()
	{
		if (!normalButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_NORMAL")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("SINGLE_NORMAL").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_SINGLE_NORMAL", "SINGLE_NORMAL");

			});
		} else if (!hardButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_HARD")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("SINGLE_HARD").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_SINGLE_HARD", "SINGLE_HARD");

			});
		} else if (!impossibleButton.interactable) {
			new LeaderboardDataRequest ()
				.SetEntryCount (10)
				.SetLeaderboardShortCode ("HS_SINGLE_IMPOSSIBLE")
				.Send ((response) => {
				if (response.HasErrors) {
					MessageWindow ("There was a problem retrieving the leaderboard");
				} else {
					int i = 0;
					GSData scriptData = response.ScriptData;
					foreach (var entry in response.Data) {
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (1).GetComponent<Text> ().text = entry.UserName;
						leaderboard.transform.GetChild (0).GetChild (i).GetChild (2).GetComponent<Text> ().text = entry.BaseData.GetInt ("SINGLE_IMPOSSIBLE").ToString ();
						i++;
					}
				}
				DisplayPlayerScore ("HS_SINGLE_IMPOSSIBLE", "SINGLE_IMPOSSIBLE");

			});
		}
	}

	/// <summary>
	/// Fetches the player's entry from the board named by the first argument. It reads score and
	/// rank out of the raw reply by splitting on commas. The second argument names the score field.
	/// </summary>
	void DisplayPlayerScore (string eventKey, string eventAttribute)
	{
		List<string> leaderboardShortCodes = new List<string> ();
		leaderboardShortCodes.Add (eventKey);
		new GetLeaderboardEntriesRequest ()
			.SetLeaderboards (leaderboardShortCodes)
			.Send ((response) => {
			if (!response.HasErrors) {
				bool found = false;
				string data = response.JSONString;
				string myScoreVal = string.Empty;
				string myRankVal = string.Empty;
				string[] words = null;
				words = data.Split (',');
				foreach (var word in words) {
					// Segments that name the score field but do not contain "HS" give the score.
					// Values from every such segment are added to the same string.
					if (word.Contains (eventAttribute) && !word.Contains ("HS")) {
						found = false;

						// Everything after the first colon is kept. Example:
						// "\"SINGLE_NORMAL\":42" gives "42".
						foreach (char c in word) {
							if (found) {
								myScoreVal = myScoreVal + c;
							}
							if (c == ':') {
								found = true;
							}

						}

					} else if (word.Contains ("rank")) {
						// For rank segments, closing braces are skipped. Example: "\"rank\":3}"
						// gives "3".
						found = false;
						foreach (char c in word) {
							if (found && c != '}') {
								myRankVal = myRankVal + c;
							}
							if (c == ':') {
								found = true;
							}

						}

					}
				}
				myName.text = network.playerName;
				// An empty result shows "N/A", which happens when the player has no entry on that
				// board.
				if (myScoreVal == string.Empty) {
					myScore.text = "N/A";
				} else {
					myScore.text = myScoreVal;
				}
				if (myRankVal == string.Empty) {
					myRank.text = "N/A";
				} else {
					myRank.text = myRankVal;
				}

			} else {
				print ("problem uploading highscore");
			}
		});
	}
}
