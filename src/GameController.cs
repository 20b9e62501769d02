/*
 * Runs one session of a networked card game, from scene start-up through dealing, turn rotation
 * and the result screens. Awake caches scene objects by name and hides them, and Start picks the
 * start-up path: a connection check and store start, or the tutorial screen. InitPlayers builds
 * the players array indexed by seat id; StartGame then schedules DrawStartingCards, which leads to
 * StartFirstTurn. After that, NextTurn hands off to ContinueNextTurn through a delayed Invoke.
 * RecieveCommand parses the "Name:args" strings that other clients send through SendCommand and
 * replays their moves on the local players. The static instance, players, currentTurn, gameOver
 * and switchingTurns tie these paths together, and ClearGame resets them between games.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Name of the synchronized event that DrawStartingCards registers for once the local player
    /// has sent PlayerReady.
    /// </summary>
    public static readonly string START_GAME_SYNC_EVENT_NAME = "com.talteren.explodingchickens.syncevent.startgame";
    public static readonly System.TimeSpan START_GAME_SYNC_EVENT_TIMEOUT = System.TimeSpan.FromSeconds(15);

    /// <summary>
    /// Seconds the local player gets for a turn. Update counts turnTimeLeft down from this value
    /// and ends the turn at zero.
    /// </summary>
    public int baseTurnTime = 45;
	/// <summary>
	/// InitPlayers overwrites this with the number of PlayerData entries. A value of 2 selects the
	/// 1v1 board; anything else selects the FFA board.
	/// </summary>
	public int howManyPlayersAreInTheGame = 2;
	/// <summary>
	/// Cards dealt to each player by DrawStartingCards. Each single deal is spaced 0.25 s after the
	/// previous one.
	/// </summary>
	public int howManyCardsToDealForEachPlayer = 2;
	/// <summary>
	/// When set, SendCommand sends nothing and player 0 always starts. StartFirstTurn is also
	/// called directly, without the ready handshake, and no forfeit is reported on resume.
	/// </summary>
	public bool testGame = false;
	
	/// <summary>
	/// Static, so the value set before a match survives scene loads. In a bot game the ready
	/// handshake is skipped, and FinishGameTimed records scores for the surviving bots.
	/// </summary>
	public static bool isBotGame = false;

	/// <summary>
	/// Set in Awake. The static methods below (ClearGame, SendCommand, RecieveCommand,
	/// CheckForConnection) reach all scene state through this reference.
	/// </summary>
	public static GameController instance;
	public Deck deck;
	/// <summary>
	/// Indexed by each player's PlayerData.pId, not by table position. ClearGame sets it to null
	/// when it removes players, so several methods check for null before use.
	/// </summary>
	public PlayerCard[] players;
	/// <summary>
	/// Index in players of the local player. Local-turn UI, the countdown and the EndTurn broadcast
	/// depend on currentTurn matching it.
	/// </summary>
	public int playerId = 0;
	/// <summary>
	/// -1 means no turn is running. FinishGame and ClearGame reset it to -1, and DrawStartingCards
	/// sets it to the randomly chosen first player.
	/// </summary>
	public int currentTurn = -1;
	/// <summary>
	/// Set to the player count by InitPlayers and to 0 by ClearGame. NextTurn and ContinueNextTurn
	/// do nothing unless more than one player is active.
	/// </summary>
	public int activePlayers = 0;
	
	public Animation turnAnimation;
	public Animator turnAnim;
	public TextMesh turnTimer;
	/// <summary>
	/// Seconds left in the local player's turn. It is reset to baseTurnTime whenever the local
	/// player's turn starts.
	/// </summary>
	private float turnTimeLeft;
	/// <summary>
	/// Gate for the countdown in Update. It is true only while the current turn belongs to the
	/// local player.
	/// </summary>
	private bool countTurnTime = false;
	/// <summary>
	/// Starts true and becomes false only in StartGame. RecieveCommand drops every incoming command
	/// while it is true, and ClearGame sets it back.
	/// </summary>
	public bool gameOver = true;
	/// <summary>
	/// Set by StartFirstTurn. From then on, RecieveCommand ignores commands from players that never
	/// sent PlayerReady, except in the tutorial.
	/// </summary>
	public bool startedGame = false;
	
	public GameObject EndTurnButtonGlow;
	public Material EndTurnGreenMaterial;
	public Material EndTurnRedMaterial;
	
	/// <summary>
	/// Static, so it persists across scene loads. Start uses it to choose between a connection
	/// check and a direct store start, and HasCloudConnection opens the play menu and reports the
	/// match result only when it is already false.
	/// </summary>
	public static bool firstTime = true;
	
	public GameObject YourTurnObject;
	public GameObject YoureDeadObject;
	public GameObject YouWinObject;
	public GameObject Board1VS1;
	public GameObject BoardFFA;
	public GameObject BoardGame;
	
	public Animator DeckAnimations;
	
	public GameObject GlowPrefab;
	public GameObject GlowPlayPrefab;
	public GameObject CardsUsePrefab;
	public GameObject CardsBurnPrefab;
    public GameObject SkipCardEffect;
	public GameObject AttackCardEffect;
	public GameObject AvatarBlow;
	public GameObject[] playerAvatars;
	
	/// <summary>
	/// Coins from the last match, set by FinishGameTimed before it loads a new scene.
	/// HasCloudConnection reports it as the tournament score and then resets it to 0.
	/// </summary>
	public static int staticCoinsWon = 0;
	
	/// <summary>
	/// Cache of the downloaded list. Because it is static, DoLoadMoreGames makes the web request at
	/// most once while the cache stays non-empty.
	/// </summary>
	public static string moreGamesXML = string.Empty;
	
	/// <summary>
	/// One "your turn" marker per seat, indexed by a player's localId (0..3).
	/// </summary>
	private GameObject[] playerOnTurn;
	private GameObject EndTurnButton;
	
	/// <summary>
	/// Decided in Start: true in the scene that has no DailyBonusObject. It turns off the turn
	/// timer, ads on a won game, and the ready checks.
	/// </summary>
	public static bool isTutorial = false;
	public GameObject MenuBackground;
	
	public NetworkTime curNetworkTime;
	
	public GameObject DailyBonusObject;
	public TextMesh[] DailyBonusTimer;
	public GameObject DailyBonusCollect;
	public GameObject[] popups;
	public GameObject[] cameras;
	public GameObject startDeckLabel;
	
	public static bool iPadCameraSetUp = false;
	
	public GameObject rateNowBox;
	
	public GameObject waitingForPlayers;
	
	public GameObject netConnectionScreen;
	/// <summary>
	/// Cleared when PingForInternet gives up without a verified connection.
	/// </summary>
	public static bool hasConnection = true;
	/// <summary>
	/// Raised by NotifyForUpdate, which also turns the connection screen into an update prompt.
	/// </summary>
	public static bool shouldUpdate = false;
	/// <summary>
	/// Re-entry guard for NextTurn. It is set when a turn switch begins and cleared at the end of
	/// ContinueNextTurn, in ClearGame and in StartGame. This stops the timer in Update, the button
	/// and a remote EndTurn from each advancing the turn.
	/// </summary>
	public static bool switchingTurns = false;
	
	void Awake()
	{
		instance = this;
		// 60 frames per second, and the screen is kept awake for the whole session.
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		activePlayers = 0;
		// Every lookup below uses GameObject.Find by exact name, so each named object must exist
		// and be active at this point, or the chained call throws.
		deck = GameObject.Find("Deck").GetComponent<Deck>();
		deck.Setup();
		turnTimer = GameObject.Find("YourTurn").GetComponent<TextMesh>();
		// The timer text stays hidden until ShowTurnTimer runs on the local player's turn.
		turnTimer.GetComponent<Renderer>().enabled = false;
		turnAnim = GameObject.Find ("Timer").GetComponent<Animator> ();
		YourTurnObject = GameObject.Find("YourTurnLabel");
		EndTurnButton = GameObject.Find ("EndTurnButton");
		DeckAnimations = GameObject.Find ("DeckAnimations").GetComponent<Animator> ();
		GlowPrefab = GameObject.Find("Glow_Prefab");
		GlowPrefab.SetActive(false);
		EndTurnButtonGlow.SetActive(false);
		// Seats are named 1..4 in the scene but stored 0..3, so array index = localId. Example:
		// "Avatar_3" is stored in playerAvatars[2].
		playerOnTurn = new GameObject[4];
		playerAvatars = new GameObject[4];
		for(int i=0;i<4;i++)
        {
			playerOnTurn [i] = GameObject.Find ("AvatarYourTurn_" + (i+1));
			playerOnTurn [i].SetActive(false);
			playerAvatars[i] = GameObject.Find("Avatar_"+(i+1));
			playerAvatars[i].SetActive (false);
        }
		Board1VS1.SetActive(false);
		BoardFFA.SetActive(false);
		BoardGame.SetActive(false);
		// A DailyBonusObject exists only in the menu scene. Start uses the same test to decide
		// whether this is the tutorial scene, and the network clock is only created in the menu
		// scene.
		if(DailyBonusObject!=null)
		{
			DailyBonusObject.SetActive(false);
			curNetworkTime = new NetworkTime();
		}	
		// Each popup prefab reference is replaced by a scene instance, so every later SetActive
		// call acts on these copies.
		popups[0] = Instantiate(popups[0]);
		popups[1] = Instantiate(popups[1]);
		popups[2] = Instantiate(popups[2]);
		popups[3] = Instantiate(popups[3]);
		popups[0].SetActive(false);
		popups[1].SetActive(false);
		popups[2].SetActive(false);
		popups[3].SetActive(false);
		// cameras[0] is the camera enabled on menu and tutorial-screen paths, and cameras[2] is
		// the one enabled when the board is shown.
		cameras[1].SetActive(false);
		cameras[2].SetActive(false);
		// Starts from the two base tournaments. RefreshActiveTournaments rebuilds this same list
		// and adds pairs for owned decks.
		Nextpeer.ClearTournamentWhitelist();
		Nextpeer.AddWhitelistTournament ("NPA456031669194662933");
		Nextpeer.AddWhitelistTournament ("NPA456031669194663029");

	}
	
	void Start()
	{
		// On the first launch in the menu scene, a connection check runs before the store starts.
		// On later loads of the scene, the store is started directly.
		if(firstTime)
		{
			Debug.Log ("STARTING GAME CONTROLLER");
			if(DailyBonusObject!=null)
			{
				isTutorial = false;
				CheckForConnection();
				Debug.Log ("IS NOT TUTORIAL");
			}
			else
			{
				isTutorial = true;
				StartTutorialScreen();
			}
		}
		else
		{
			if(DailyBonusObject!=null)
			{
				isTutorial = false;
				StoreControll.instance.StartStore ();
			}
			else
			{
				isTutorial = true;
				StartTutorialScreen();
			}
		}
	}
	
	public void StartTutorialScreen()
	{
		cameras [0].SetActive(true);
		cameras[2].SetActive(false);
	}
	
	public void StartTutorialGame(int stage)
	{
		// The fade starts now, and the board is built after 1 s. The stage argument is not read;
		// ShowTutorialBoard takes the stage from TutorialMenuController.curStage.
		GetComponent<Fader>().StartFade(1);
		Invoke ("DoStartTutorialGame",1.0f);
	}
	
	void DoStartTutorialGame()
	{
		// With null, InitPlayers builds the fixed two-player FFA setup used by the tutorial.
		InitPlayers(null);
		DelayedCall.call (0.6f, ShowTutorialBoard);
	}
	
	/// <summary>
	/// The object parameter exists to match the DelayedCall callback signature.
	/// </summary>
	void ShowTutorialBoard(object var)
	{
		cameras[0].SetActive (false);
		cameras[2].SetActive (true);
		GetComponent<Fader>().StartFade(-1);
		// A stage outside 1..3 starts no tutorial script, but the deck intro below still plays.
		switch(TutorialMenuController.curStage)
		{
			case 1:
				TutorialStage1.instance.StartTutorial();
				break;
			case 2:
				TutorialStage2.instance.StartTutorial();
				break;
			case 3:
				TutorialStage3.instance.StartTutorial();
				break;
		}
		
		instance.DeckAnimations.Play("BaseLayer.DeckStart",0,0);
        // Turning the effect off and on again restarts it even if it was already active.
        instance.deck.CardsSplashEffect.SetActive(false);
        instance.deck.CardsSplashEffect.SetActive(true);
        SoundManager.PlaySound(SoundManager.instance.deckStartHit, 1f, 1f);
		// These third arguments are the same values StartGame writes as sums: 1.0+0.5+0.0833 ≈
		// 1.5833, 1.0+0.8333+0.0833 ≈ 1.9166, and 1.0+1.25+0.0833 ≈ 2.3333.
		SoundManager.PlaySound(SoundManager.instance.deckStartHit, 1f, 1.5833334f);
		SoundManager.PlaySound(SoundManager.instance.deckStartHit, 1f, 1.9166666f);
		SoundManager.PlaySound(SoundManager.instance.deckStartHit, 1f, 2.3333333f);
	}
	
	/// <summary>
	/// Static entry point so other classes can start the check. The coroutine runs on instance.
	/// Pass backToGame=true when resuming: success then only hides the screen and checks gifts,
	/// instead of loading the store.
	/// </summary>
	public static void CheckForConnection(bool backToGame=false)
	{
		instance.StartCoroutine (instance.PingForInternet(backToGame));
	}
	
	IEnumerator PingForInternet(bool backToGame=false)
	{
		netConnectionScreen.transform.FindChild ("iCloudSyncText").GetComponent<TextMesh> ().text = "Checking for internet connection...";
		Debug.Log ("Ping for internet");
		
		// Polls every 0.1 s for about 5 s, roughly 50 polls, and stops early as soon as the
		// verifier reports NetVerified.
		float timeout = 5;
		while(timeout>0 && InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
		{
			timeout-=0.1f;
			yield return new WaitForSeconds(0.1f);
		}
		
		if(InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
		{
			// When resuming, only the overlay and the daily-gift check are needed. On the initial
			// launch, the more-games list and the store load next.
			if(backToGame)
			{
				netConnectionScreen.SetActive(false);
				if(DailyGifts.instance!=null)
				{
					DailyGifts.instance.CheckForGift(false);
				}
			}
			else
			{
				LoadMoreGames();
				netConnectionScreen.transform.FindChild ("iCloudSyncText").GetComponent<TextMesh> ().text = "Syncing your iCloud data...";
				StoreControll.instance.StartStore ();
			}
		}
		else
		{
			// On failure the overlay stays up with a retry message, and nothing further is started
			// from here.
			hasConnection = false;
			netConnectionScreen.transform.FindChild ("iCloudSyncText").GetComponent<TextMesh>().text = "No internet connection. Tap to retry.";
		}
	}
	
	public void HasCloudConnection()
	{
		Debug.Log ("CHECKING FOR REMOVED ADS");
		// A stored removeAds value above 0 switches ads off and hides the gift box before
		// GameAds.StartLoading runs.
		if (JCloudData.GetInt ("removeAds", 0) > 0) {
			GameAds.removedAds = true;
			GiftControl.GiftBoxGameObject.SetActive (false);
			Debug.Log ("GAME ADS REMOVED");
		}
		
		if (!isTutorial) {
			GameAds.StartLoading ();
		}
		
		// Stage 3 is a completed tutorial that has not yet been rewarded. Moving it to 4 and
		// saving at once gives the 20 coins a single time.
		if (JCloudData.GetInt ("tutorialStage", 0) == 3) {
			JCloudData.SetInt ("tutorialStage", 4);
			JCloudData.Save ();
			StoreControll.GiveCoins (20);
			GPGSController.SaveGameData ();
		}
		
		// Stages 0..3 send the player to the tutorial scene. Stage 4 and above go to the menu.
		if (JCloudData.GetInt ("tutorialStage", 0) < 4)
			OpenTutorialScene (null);
		else { //IF STAGE SHOW TUTORIAL ELSE SHOW MENU
			netConnectionScreen.SetActive(false);
			if(DailyGifts.instance==null)
			{
				new DailyGifts();
			}
			// The first call only clears the flag. Later calls come after a scene reload, so they
			// open the play menu, recheck gifts and report staticCoinsWon to a running tournament.
			if(firstTime)
			{
				firstTime = false;
			}
			else
			{
				MainMenuController.instance.gameObject.SetActive (false);
				PlayMenuController.instance.OpenMenu();
				DailyGifts.instance.CheckForGift(false);
				LoadMoreGames();
				if(Nextpeer.IsCurrentlyInTournament())
				{
					if(isBotGame)
					{
						NextPeerManager.FixBotsScore();
					}
					// The score is the coin total FinishGameTimed stored, or 0 if the local player
					// died. The int is cast to uint for the report.
					Nextpeer.ReportControlledTournamentOverWithScore((uint)staticCoinsWon);
				}
				staticCoinsWon = 0;
			}
		}
		
		RefreshActiveTournaments();
	}
	
	/// <summary>
	/// The object parameter matches DelayedCall's callback. The loading screen is shown first when
	/// an options menu exists, and scene 3 loads after a 1 s delay.
	/// </summary>
	public void OpenTutorialScene(object var)
	{
		if(OptionsMenuController.instance!=null)
			OptionsMenuController.instance.loadingScreen.SetActive (true);
		DelayedCall.call (1, (dummy) => {
			Application.LoadLevel (3);
		}, null);
	}
	
	public void ContinueMainGameLoad(object var)
	{
		new DailyGifts ();
	}
	
	/// <summary>
	/// Clears the whitelist first, so repeated calls rebuild it from current ownership instead of
	/// adding entries again. Each owned deck from 2 to 5 adds its own pair of tournaments.
	/// </summary>
	public void RefreshActiveTournaments()
	{
		Nextpeer.ClearTournamentWhitelist();
		Nextpeer.AddWhitelistTournament ("NPA456031669194662933");
		Nextpeer.AddWhitelistTournament ("NPA456031669194663029");
		
		if (StoreControll.GetItem("deck_2_ID") > 0) {
			Debug.Log ("ADDING DECK 2");
			Nextpeer.AddWhitelistTournament ("NPA456031669194663035");
			Nextpeer.AddWhitelistTournament ("NPA456031669194663040");
		}

		if (StoreControll.GetItem("deck_3_ID") > 0) {
			Debug.Log ("ADDING DECK 3");
			Nextpeer.AddWhitelistTournament ("NPA456031669194663053");
			Nextpeer.AddWhitelistTournament ("NPA456031669194663067");
		}

		if (StoreControll.GetItem("deck_4_ID") > 0) {
			Debug.Log ("ADDING DECK 4");
			Nextpeer.AddWhitelistTournament ("NPA456031669194663072");
			Nextpeer.AddWhitelistTournament ("NPA456031669194663088");
		}

		if (StoreControll.GetItem("deck_5_ID") > 0) {
			Debug.Log ("ADDING DECK 5");
			Nextpeer.AddWhitelistTournament ("NPA456031669194663119");
			Nextpeer.AddWhitelistTournament ("NPA456031669194663128");
		}

	}

	/// <summary>
	/// Reuses the connection overlay as an update prompt and hides the daily bonus panel behind it.
	/// </summary>
	public void NotifyForUpdate()
	{
		shouldUpdate = true;
		netConnectionScreen.SetActive(true);
		netConnectionScreen.transform.FindChild ("iCloudSyncText").GetComponent<TextMesh>().text = "New version available. Tap to update.";
		DailyBonusObject.SetActive(false);
	}
	
	public void ContinueLoadingAssets()
	{
		netConnectionScreen.SetActive(false);
	}
	
	public void LoadMoreGames()
	{
		StartCoroutine (DoLoadMoreGames ());
	}
	
	IEnumerator DoLoadMoreGames()
	{
		Debug.Log ("Loading more games");
		// The download happens only while the static cache is empty. Later calls deserialize the
		// cached text without a new request.
		if (moreGamesXML == string.Empty) {
			WWWForm data = new WWWForm ();
			data.AddField ("Cache-Control", "no-cache, no-store, must-revalidate");

			WWW moreGamesLink = new WWW ("http://dralavo.com/mediations/MoreGames/getMoreGamesUnityAndroidXML.php", data);
			yield return moreGamesLink;
			Debug.Log ("Load complete");
			// An error answer is not kept, so the next load asks again.
			if (string.IsNullOrEmpty (moreGamesLink.error)) {
				moreGamesXML = moreGamesLink.text;
			}
		}
		
		XmlSerializer serializer = new XmlSerializer (typeof(MoreGames));
		
		XmlReaderSettings readerSettings = new XmlReaderSettings ();
		// With no resolver, the XmlReader does not fetch external DTDs or entities referenced by
		// the downloaded document.
		readerSettings.XmlResolver = null;
		
		MoreGames moreGames = serializer.Deserialize (XmlReader.Create (new StringReader (moreGamesXML), readerSettings)) as MoreGames;
		
		// Marks the screen as set up before handing it the parsed list.
		MoreGamesScreen.isSetup = true;
		MainMenuController.instance.moreGamesScreen.GetComponent<MoreGamesScreen> ().Setup (moreGames);
	}
	
	void OnApplicationPause(bool pause)
	{
		// Runs only on resume, and never in the tutorial. A live non-tournament match is
		// forfeited; with no match running, the connection is rechecked in resume mode.
		if(!pause && !isTutorial)
		{
			if(players != null && !gameOver && !Nextpeer.IsCurrentlyInTournament()){
				if(!players[playerId].isDead)
				{
					// gameOver is set before the player is removed, so RecieveCommand ignores any
					// commands that arrive from then on.
					gameOver = true;
					players[playerId].RemovePlayer("left");
				}
				else
				{
					ShowGameOver();
				}
				// Test games skip the forfeit report to Nextpeer.
				if(!testGame)
					Nextpeer.ReportForfeitForCurrentTournament();
			}else if(gameOver){
				netConnectionScreen.SetActive(true);
				CheckForConnection(true);
			}
		}
	}
	
	/// <summary>
	/// Ends the running turn without passing it on. Cancelling ContinueNextTurn stops a turn switch
	/// that NextTurn already scheduled from firing afterwards.
	/// </summary>
	public void FinishGame()
	{
		// players is null after ClearGame, and currentTurn must be a valid index before
		// players[currentTurn] is read.
		if(players==null || currentTurn>=players.Length)
			return;
		
		if(currentTurn>-1)
		{
			if(players[currentTurn]!=null)
			{
				players[currentTurn].EndTurn(false);
			}
			currentTurn=-1;
		}
		CancelInvoke ("ContinueNextTurn");
	}
	
	public void FinishGameTimed()
	{
		// Returns to the menu camera before the scene is cleared or reloaded.
		cameras [0].SetActive(true);
		cameras [1].SetActive(false);
		cameras [2].SetActive(false);
		
		SoundManager.PlaySound (SoundManager.instance.dailyBonusClose, 1,0);
		if(isTutorial)
		{
			TutorialMenuController.instance.FinishChapter();
			ClearGame();
		}
		else
		{

			netConnectionScreen.transform.FindChild ("iCloudSyncText").GetComponent<TextMesh> ().text = "Please wait...";
			netConnectionScreen.SetActive (true);
			// Win reward = scoreWin + 5 per COIN_CARD still in hand. Example: 4 players with
			// deckType 2 gives scoreWin 3*3=9, and two coin cards make 19. A dead local player
			// gets 0.
			if (!players [playerId].isDead) {
				int coins = NextPeerManager.scoreWin;
				for(int i=0;i<players[playerId].hand.cards.Count;i++)
				{
					if(players[playerId].hand.cards[i].type == CardType.COIN_CARD)
					{
						coins+=5;
					}
				}
				StoreControll.GiveCoins (coins);
				staticCoinsWon = coins;
			} else {
				staticCoinsWon = 0;
			}
			
			// Only surviving bots are listed, so dead bots get no entry in botIds or botScores.
			// Each score uses the same formula as the local player's.
			if(isBotGame)
			{
				NextPeerManager.botIds = new List<string>();
				NextPeerManager.botScores = new List<int>();
				
				for(int i=0;i<players.Length;i++)
				{
					if(players[i].isBot)
					{
						if(players[i].isDead)
							continue;
						
						int scr = NextPeerManager.scoreWin;
						for(int j=0;j<players[i].hand.cards.Count;j++)
						{
							if(players[i].hand.cards[j].type == CardType.COIN_CARD)
							{
								scr+=5;
							}
						}
						
						NextPeerManager.botIds.Add(players[i].nextPeerId);
						NextPeerManager.botScores.Add(scr);
					}
				}
			}
			
			// staticCoinsWon is static, so it is still set after scene 2 loads.
			ClearGame();
			Application.LoadLevel(2);
		}
	}
	
	public void ShowGameOver()
	{
		HistoryController.instance.gameObject.SetActive (false);
		// ClearGame(false) hides hands but keeps players, so the result screens can still read
		// them.
		ClearGame(false);
		YoureDeadObject.SetActive(true);
		// The collider and the "PressToContinue" hint stay off for 3 s, so the screen cannot be
		// tapped away right after it appears.
		YoureDeadObject.GetComponent<Collider>().enabled = false;
		YoureDeadObject.transform.FindChild("PressToContinue").gameObject.SetActive(false);
		Invoke("EnableGameOverCollider",3f);
		// Pending turn switches are cancelled so a turn cannot start behind the result screen.
		CancelInvoke ("NextTurn");
		CancelInvoke ("ContinueNextTurn");
		SoundManager.PlaySound(SoundManager.instance.defeatedEffect,0,0.2f);
		Debug.Log ("GAME ENDED SHOW ADS");
		// Unlike ShowGameWon, the advert here is shown in the tutorial too.
		GameAds.ShowAdvert ();
		if (rateNowBox != null) {
			rateNowBox.GetComponent<RateBoxController>().DidPlayGame();
		}
	}
	
	private void EnableGameOverCollider()
	{
		YoureDeadObject.transform.FindChild("PressToContinue").gameObject.SetActive(true);
		YoureDeadObject.GetComponent<Collider>().enabled = true;
	}
	
	public void ShowGameWon()
	{
		HistoryController.instance.gameObject.SetActive (false);
		ClearGame(false);
		YouWinObject.SetActive(true);
		YouWinObject.GetComponent<GameOverScreen>().coinWin.SetActive(false);
		YouWinObject.transform.FindChild("PressToContinue").gameObject.SetActive(false);
		Invoke("EnableGameWonCollider",3f);
		YouWinObject.GetComponent<Collider>().enabled = false;

		SoundManager.PlaySound(SoundManager.instance.winEffect1,0,0);
		SoundManager.PlaySound(SoundManager.instance.winEffect2,0,0);
		
		// Same formula as FinishGameTimed (scoreWin + 5 per coin card), but here it is only
		// displayed. The coins are granted in FinishGameTimed.
		int coins = NextPeerManager.scoreWin;
		for(int i=0;i<players[playerId].hand.cards.Count;i++)
		{
			if(players[playerId].hand.cards[i].type == CardType.COIN_CARD)
			{
				coins+=5;
			}
		}

		YouWinObject.GetComponent<GameOverScreen>().coinWonTexts[0].text = "+"+coins.ToString();
		YouWinObject.GetComponent<GameOverScreen>().coinWonTexts[1].text = "+"+coins.ToString();

		// The coin bag appears 1.2 s after the win screen, and never in the tutorial.
		if (!isTutorial)
			Invoke ("ActivateWonCoins", 1.2f);

		CancelInvoke ("NextTurn");
		CancelInvoke ("ContinueNextTurn");
		

		if (!isTutorial) {
			Debug.Log ("GAME ENDED SHOW ADS");
			GameAds.ShowAdvert ();
		}
		
		if (rateNowBox != null) {
			rateNowBox.GetComponent<RateBoxController>().DidPlayGame();
		}
	}
	
	private void EnableGameWonCollider()
	{
		YouWinObject.transform.FindChild("PressToContinue").gameObject.SetActive(true);
		YouWinObject.GetComponent<Collider>().enabled = true;
	}
	
	private void ActivateWonCoins()
	{
		YouWinObject.GetComponent<GameOverScreen>().coinWin.SetActive(true);
		SoundManager.PlaySound (SoundManager.instance.winCoinBagShow, 0, 0);
	}
	
	public void InitPlayers(List<PlayerData> playersInfo = null)
	{
		// With no player list, two fixed ids build a two-player FFA game on deck type 4. Each
		// player's pId is its position in the sorted copy of the ids.
		if(playersInfo==null)
		{
			List<string> ids = new List<string>();
			ids.Add("456031669184866181");
			ids.Add("456031669184949936");
			List<string> sortedIds = new List<string>();
			for(int i=0;i<ids.Count;i++)
			{
				sortedIds.Add(ids[i]);
			}
			sortedIds.Sort();
			
			Debug.Log (sortedIds.Count);
			playersInfo = new List<PlayerData>(sortedIds.Count);
			for(int i=0;i<ids.Count;i++)
			{
				Debug.Log (i);
				playersInfo.Add(new PlayerData(sortedIds.IndexOf(ids[i]),ids[i],"Test"+i,"http://t3.gstatic.com/images?q=tbn:ANd9GcRM9wWiy8C6sj4eP7Fr9FWwJQsvvxFF-EbwY3be2oLeqYVdlg-N",false));
			}
			NextPeerManager.tournamentType = "FFA";
			NextPeerManager.deckType = 4;
		}
		
		// ClearGame turns BoardGame off and nulls players, so the board is turned back on right
		// after it.
		ClearGame();
		BoardGame.SetActive(true);

		howManyPlayersAreInTheGame = playersInfo.Count;
		// The array is sized by the count and filled at each player's pId. The pIds must therefore
		// be distinct values in 0..count-1, or the fill goes out of range or leaves a null slot.
		players = new PlayerCard[howManyPlayersAreInTheGame];
		activePlayers = howManyPlayersAreInTheGame;
		
		deck.CreateDeck();
		
		// All four seats are hidden first. The loop at the end enables only seats 1..count.
		for(int i=1;i<=4;i++)
		{
			GameObject.Find("Player"+i).transform.FindChild("Plane").GetComponent<Renderer>().enabled = false;
			GameObject.Find("Player"+i).transform.FindChild("Plane").GetComponent<Collider>().enabled = false;
			playerAvatars[i-1].SetActive (false);
		}
		
		for(int i=0;i<howManyPlayersAreInTheGame;i++)
		{
			players[playersInfo[i].pId]=new PlayerCard(playersInfo[i].pId,playersInfo[i].npId,playersInfo[i].name, playersInfo[i].avatarUrl, playersInfo[i].isBot);
		}
		
		if(howManyPlayersAreInTheGame==2)
		{
			Board1VS1.SetActive(true);
			BoardFFA.SetActive(false);
		}
		else
		{
			Board1VS1.SetActive(false);
			BoardFFA.SetActive(true);
		}

		// Win score = (players - 1) * (deckType + 1). Example: 2 players on deck type 4 gives 1*5
		// = 5; 4 players on deck type 0 gives 3*1 = 3.
		NextPeerManager.scoreWin = (howManyPlayersAreInTheGame - 1) * (NextPeerManager.deckType + 1);

		for(int i=0;i<howManyPlayersAreInTheGame;i++)
		{
			GameObject.Find("Player"+(i+1)).transform.FindChild("Plane").GetComponent<PlayerTargeting>().Setup();
			playerAvatars[i].SetActive (true);
		}
	}
	
	/// <summary>
	/// Static so that other classes can reset the table. doRemovePlayers=true removes the living
	/// players, nulls the array and frees memory. false only hides hands, which the result screens
	/// need so they can still read players afterwards.
	/// </summary>
	public static void ClearGame(bool doRemovePlayers=true)
	{
		instance.startDeckLabel.SetActive (false);
		instance.BoardGame.SetActive (true);
		if(instance.players != null)
		{
			for(int i=0;i<instance.players.Length;i++)
			{
				// Dead players are skipped; only living players are removed or have their hands
				// hidden.
				if(instance.players[i] != null && !instance.players[i].isDead)
				{
					if(doRemovePlayers)
						instance.players[i].RemovePlayer(1);
					else
						instance.players[i].hand.HideHand();
				}
			}
			if(doRemovePlayers)
				instance.players = null;
		}
		
		for(int i=0;i<4;i++)
		{
			instance.playerOnTurn[i].SetActive(false);
		}
		
		instance.GlowPrefab.SetActive(false);
		instance.GlowPlayPrefab.SetActive(false);
		
		ChatBubbleController.instance.ClearChats();
		
		// currentTurn goes back to -1 and every turn indicator is reset. The end-turn button drops
		// now and turns red after 0.5 s.
		instance.currentTurn = -1;
		instance.turnAnim.SetBool ("shown",false);
		instance.turnTimer.text = string.Empty;			
		instance.EndTurnButton.GetComponent<Animator>().SetBool("down",true);
		DelayedCall.call(0.5f,instance.ChangeTurnButtonToRed);		
		instance.EndTurnButtonGlow.SetActive(false);
		
		instance.deck.ClearDeck();
		instance.activePlayers = 0;
		instance.YoureDeadObject.SetActive (false);
		instance.YouWinObject.SetActive (false);

		// Setting the base state at its end and zeroing the scale hides the "your turn" label at
		// once.
		instance.YourTurnObject.GetComponent<Animator>().Play ("Base Layer.Base",0,1.0f);
		instance.YourTurnObject.transform.localScale = new Vector3(0f,0f,0f);
		
		instance.Board1VS1.SetActive (false);
		instance.BoardFFA.SetActive (false);
		instance.BoardGame.SetActive (false);

		instance.CancelInvoke ("NextTurn");
		instance.CancelInvoke ("ContinueNextTurn");
		
		instance.MenuBackground.SetActive (true);
		// From here on, RecieveCommand drops all incoming commands until StartGame clears the flag
		// again.
		instance.gameOver = true;
		
		// The active popup is closed now and again 0.1 s later, so one that opens in between is
		// also closed.
		if(PopUps.activePopup!=null){
			PopUps.activePopup.SetActive(false);
		}
		
		DelayedCall.call(0.1f, (var)=>{
			if(PopUps.activePopup!=null){
				PopUps.activePopup.SetActive(false);
			}
		});
			
		if(doRemovePlayers)
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		// Cleared so the next NextTurn is not blocked by a switch that was still pending when the
		// game was cleared.
		switchingTurns = false;
	}
	
	public static void SendCommand(string command)
	{
        // Test games never send anything over the network.
        if (instance.testGame)
            return;

		Debug.Log ("Encoding message");
		// Commands travel as UTF-8 bytes of the plain "Name:args" text, and RecieveCommand
		// receives the decoded string.
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding ();
		byte[] data = encoding.GetBytes (command);
		Debug.Log ("Calling PushDataToOtherPlayers");
		Nextpeer.PushDataToOtherPlayers (data);
	}
	
	public static void RecieveCommand(string command, string player)
	{
		// Commands are dropped until StartGame clears gameOver.
		if(instance.gameOver)
			return;
		
		PlayerCard p = null;
		// The sender is matched by nextPeerId. If several players matched, the last one would be
		// used.
		for(int i=0;i<instance.players.Length;i++)
		{
			if(instance.players[i].nextPeerId == player)
			{
				p = instance.players[i];
			}
		}
		
		// Unknown senders and bots are ignored. After the first turn, players that never sent
		// PlayerReady are ignored too, except in the tutorial.
		if(p==null || p.isBot || (instance.startedGame && !p.isReady && !isTutorial))
			return;
		
		Debug.Log("Recieve Command: "+command+", "+player);
		if(command.IndexOf("VersionGame")>-1)
		{
			Debug.LogWarning(p.name+": "+command);
		}
		
		string commandName = "";
		
		// Everything before the first ':' is the command name. A string without ':' is treated as
		// a name with no arguments.
		if(command.IndexOf(":")>-1)
		{
			commandName = command.Substring(0,command.IndexOf(":"));
			Debug.Log("Breaking command: "+commandName);
		}
		else
		{
			commandName=command;
		}
		
		
		switch(commandName)
		{
		case "PlayerReady":
			// Readiness is only recorded before the first turn. StartFirstTurn removes players who
			// are still not ready at that point.
			if(!instance.startedGame)
			{
				p.isReady = true;
			}
			break;
		case "PlayerQuit":
			p.Explode();
			break;
		case "Chat":
			// Format "Chat:C,M". C is one digit and M is everything after the comma. Example:
			// "Chat:3,12" gives cat 3 and msg 12.
			string chatArgs = command.Substring(command.IndexOf(":") + 1);
			int cat = int.Parse(chatArgs.Substring(0,1));
			int msg = int.Parse(chatArgs.Substring(2));
			for(int i=0;i<instance.players.Length;i++)
			{
				if(instance.players[i].nextPeerId == player)
				{
					instance.StartCoroutine(ChatBubbleController.CreateBubble(cat,msg,instance.players[i].localId));
					break;
				}
			}
			break;
		case "EndTurn":
			instance.NextTurn();
			break;
		case "DrawCard":
			for(int i=0;i<instance.players.Length;i++)
			{
				if(instance.players[i].nextPeerId == player)
				{
					instance.deck.DrawCard(instance.players[i],true);
					break;
				}
			}
			break;
		case "DuplicateCard":
			// Format "DuplicateCard:T,V". The type is the single character after ':' and the
			// variation is everything after the first ','. Only the sender's first DUPLICATE card
			// is played, with [type, variation].
			CardType cardType = (CardType)int.Parse(command.Substring(command.IndexOf(":") + 1,1));
			int variation = int.Parse(command.Substring(command.IndexOf(",") + 1));
			List<object> cardInfo = new List<object>();
			cardInfo.Add(cardType);
			cardInfo.Add(variation);
			for(int i=0;i<instance.players.Length;i++)
			{
				if(instance.players[i].nextPeerId == player)
				{
					for(int j=0;j<instance.players[i].hand.cards.Count;j++)
					{
						if(instance.players[i].hand.cards[j].type == CardType.DUPLICATE)
						{
							instance.players[i].hand.cards[j].PlayCard(cardInfo);
							// return leaves RecieveCommand entirely once the card has been played.
							return;
						}
					}
				}
			}
			break;
		case "PlayCard":
			// Plays the first card of the given type in the sender's hand. Nothing happens if the
			// sender holds none.
			cardType = (CardType)int.Parse(command.Substring(command.IndexOf(":") + 1));
			for(int i=0;i<instance.players.Length;i++)
			{
				if(instance.players[i].nextPeerId == player)
				{
					for(int j=0;j<instance.players[i].hand.cards.Count;j++)
					{
						if(instance.players[i].hand.cards[j].type == cardType)
						{
							instance.players[i].hand.cards[j].PlayCard();
							return;
						}
					}
				}
			}
			break;
		case "AttackPlayer":
			// The argument is an index into players, so IsPlayerIndex must accept it before any
			// hand is read.
			int id = int.Parse(command.Substring(command.IndexOf(":") + 1));
			if(!IsPlayerIndex(id))
				break;
			int index = 0;
			SoundManager.PlaySound(SoundManager.instance.attackEffect,1,0);
			bool attackCountered = false;
			// The target's first unplayed TRAP counters the attack automatically, and its position
			// is kept for the history entry.
			for(int i=0;i<instance.players[id].hand.cards.Count;i++)
			{
				if(instance.players[id].hand.cards[i].type == CardType.TRAP && !instance.players[id].hand.cards[i].isPlayed)
				{
					SoundManager.PlaySound(SoundManager.instance.trapEffect, 1, 0);
					attackCountered = true;
					instance.players[id].hand.cards[i].PlayCard();
					index = i;
					break;			
				}
			}
			if(!attackCountered)
			{
				// An uncountered attack adds one draw to the target. The effect is placed at the
				// target's plane coordinates divided by 5 for the local player and by 2 for
				// others, pulling it toward the board centre.
				instance.players[id].cardDraws+=1;
				int localPId = instance.players[id].localId+1;
				GameObject go = GameObject.Instantiate(instance.AttackCardEffect);
				if(id==instance.playerId)	
				{
					go.transform.position = new Vector3(GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.x/5, 63, GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.z/5);
				}
				else
				{				
					go.transform.position = new Vector3(GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.x/2, 63, GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.z/2);
				}
			}
			for(int i=0;i<instance.players.Length;i++)
			{
				if(instance.players[i].nextPeerId == player)
				{
					// A countered attack bounces back: the sender gets the extra draw, and the
					// draw counter display is updated for the sender.
					if(attackCountered)
					{
						instance.players[i].cardDraws+=1;
						instance.deck.cardsToDrawLabel.text = instance.players[i].cardDraws.ToString();
						GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetInteger ("draws",instance.players[i].cardDraws);

						int localPId = instance.players[i].localId+1;
						GameObject go = GameObject.Instantiate(instance.AttackCardEffect);
						if(i==instance.playerId)	
						{
							go.transform.position = new Vector3(GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.x/5, 63, GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.z/5);
						}
						else
						{					
							go.transform.position = new Vector3(GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.x/2, 63, GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.z/2);
						}
					}
					// The sender's first ATTACK card is played and logged. When countered, a
					// second entry logs the target's trap against the sender.
					for(int j=0;j<instance.players[i].hand.cards.Count;j++)
					{
						if(instance.players[i].hand.cards[j].type == CardType.ATTACK)
						{
							instance.players[i].hand.cards[j].PlayCard();
							HistoryController.instance.AddEntry(instance.players[i],instance.players[i].hand.cards[j],instance.players[id]);
							if(attackCountered)
							{
								HistoryController.instance.AddEntry(instance.players[id],instance.players[id].hand.cards[index],instance.players[i],false);
							}
							break;
						}
					}
				}
			}
			break;
		// Target handling matches AttackPlayer, but no card from the sender's hand is played here.
		// A trap is logged at once against the sender p.
		case "MassAttackPlayer":
			id = int.Parse(command.Substring(command.IndexOf(":") + 1));
			if(!IsPlayerIndex(id))
				break;
			index = 0;
			attackCountered=false;
			for(int i=0;i<instance.players[id].hand.cards.Count;i++)
			{
				if(instance.players[id].hand.cards[i].type == CardType.TRAP && !instance.players[id].hand.cards[i].isPlayed)
				{
					SoundManager.PlaySound(SoundManager.instance.trapEffect, 1, 0);
					attackCountered = true;
					instance.players[id].hand.cards[i].PlayCard();
					HistoryController.instance.AddEntry(instance.players[id],instance.players[id].hand.cards[i],p);
					break;			
				}
			}
			if(!attackCountered)
			{
				instance.players[id].cardDraws+=1;
				int localPId = instance.players[id].localId+1;
				GameObject go = GameObject.Instantiate(instance.AttackCardEffect);
				if(id==instance.playerId)	
				{
					go.transform.position = new Vector3(GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.x/5, 63, GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.z/5);
				}
				else
				{
					go.transform.position = new Vector3(GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.x/2, 63, GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.z/2);
				}
			}
			for(int i=0;i<instance.players.Length;i++)
			{
				if(instance.players[i].nextPeerId == player)
				{
					if(attackCountered)
					{
						instance.players[i].cardDraws+=1;
						instance.deck.cardsToDrawLabel.text = instance.players[i].cardDraws.ToString();
						GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetInteger ("draws",instance.players[i].cardDraws);

						int localPId = instance.players[i].localId+1;
						GameObject go = GameObject.Instantiate(instance.AttackCardEffect);
						if(i==instance.playerId)	
						{
							go.transform.position = new Vector3(GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.x/5, 63, GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.z/5);
						}
						else
						{					
							go.transform.position = new Vector3(GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.x/2, 63, GameObject.Find("Player"+localPId).transform.FindChild("Plane").transform.position.z/2);
						}
					}
				}
			}
			break;
		case "BurnPlayer":
			
			// Format "BurnPlayer:T,X". T is one digit and X is everything from index 2. Example:
			// "BurnPlayer:2,-1" gives target 2 and typeId -1, which means a trap.
			string newString = command.Substring(command.IndexOf(":") + 1);
			int targetId = int.Parse(newString.Substring(0,1));
			int typeId = int.Parse(newString.Substring(2));
			if(!IsPlayerIndex(targetId))
				break;
			
			index = 0;
			attackCountered=false;
			// A non-negative type burns the target's first card of that type. -1 means the sender
			// reports that the burn was trapped, so the target's first TRAP is played instead.
			if(typeId > -1)
			{
				Debug.Log("Burning card from type "+((CardType)typeId).ToString()+"("+typeId+") of player "+targetId);
				cardType = (CardType)typeId;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == cardType)
					{
						instance.players[targetId].hand.cards[i].BurnCard();
						break;
					}
				}
			}
			else
			{
				Debug.Log("Burning card trap countered ("+typeId+") of player "+targetId);
				SoundManager.PlaySound(SoundManager.instance.trapEffect,1,0);
				attackCountered=true;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == CardType.TRAP)
					{
						instance.players[targetId].hand.cards[i].PlayCard();
						index = i;
						break;
					}
				}
			}
			for(int i=0;i<instance.players.Length;i++)
			{
				if(instance.players[i].nextPeerId == player)
				{
					// The sender's first BURN card is played and logged on either outcome, plus
					// the trap entry when the burn was countered.
					for(int j=0;j<instance.players[i].hand.cards.Count;j++)
					{
						if(instance.players[i].hand.cards[j].type == CardType.BURN)
						{
							instance.players[i].hand.cards[j].PlayCard();
							HistoryController.instance.AddEntry(instance.players[i],instance.players[i].hand.cards[j],instance.players[targetId]);
							if(attackCountered)
							{
								HistoryController.instance.AddEntry(instance.players[targetId],instance.players[targetId].hand.cards[index],instance.players[i],false);
							}
							break;
						}
					}
				}
			}
			break;
		case "MassBurnPlayer":
			
			// Same format and branches as BurnPlayer, but no BURN card of the sender is played.
			// The trap entry is logged against p.
			newString = command.Substring(command.IndexOf(":") + 1);
			targetId = int.Parse(newString.Substring(0,1));
			typeId = int.Parse(newString.Substring(2));
			
			if(!IsPlayerIndex(targetId))
				break;
			index = 0;
			attackCountered=false;
			Debug.Log("Burning card from type "+((CardType)typeId).ToString()+"("+typeId+") of player "+targetId);
			if(typeId > -1)
			{
				cardType = (CardType)typeId;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == cardType)
					{
						instance.players[targetId].hand.cards[i].BurnCard();
						break;
					}
				}
			}
			else
			{
				SoundManager.PlaySound(SoundManager.instance.trapEffect,1,0);
				attackCountered=true;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == CardType.TRAP)
					{
						instance.players[targetId].hand.cards[i].PlayCard();
						HistoryController.instance.AddEntry(instance.players[targetId],instance.players[targetId].hand.cards[i],p);
						break;
					}
				}
			}
			break;
		case "StealPlayer":
			
			newString = command.Substring(command.IndexOf(":") + 1);
			targetId = int.Parse(newString.Substring(0,1));
			typeId = int.Parse(newString.Substring(2));
			attackCountered = false;
			index = 0;
			if(!IsPlayerIndex(targetId))
				break;
			// The stolen card leaves the target's hand, and the target's hand is re-sorted before
			// the card moves to the sender.
			if(typeId > -1)
			{
				SoundManager.PlaySound(SoundManager.instance.stealEffect, 1, 0);
				cardType = (CardType)typeId;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == cardType)
					{
						Card stolenCard = instance.players[targetId].hand.cards[i];
						instance.players[targetId].hand.cards.Remove(stolenCard);
						instance.players[targetId].SortHand();
						
						for(int i2=0;i2<instance.players.Length;i2++)
						{
							if(instance.players[i2].nextPeerId == player)
							{
								for(int j=0;j<instance.players[i2].hand.cards.Count;j++)
								{
									if(instance.players[i2].hand.cards[j].type == CardType.STEAL)
									{
										// When the stolen card is a BOMB_CARD, the STEAL card is
										// played with argument 1 instead of no argument.
										if(stolenCard.type == CardType.BOMB_CARD)
										{
											instance.players[i2].hand.cards[j].PlayCard(1);
										}else{
											instance.players[i2].hand.cards[j].PlayCard();
										}
										HistoryController.instance.AddEntry(instance.players[i2],instance.players[i2].hand.cards[j],instance.players[targetId]);
										break;
									}
								}
								
								// The card's hand reference is switched so it belongs to the
								// sender's hand before being added and sorted.
								stolenCard.hand = instance.players[i2].hand;
								instance.players[i2].hand.cards.Add(stolenCard);
								instance.players[i2].SortHand();
							}
						}
						
						break;
					}
				}
			}
			else
			{
				// Countered steal: the target's first TRAP and the sender's STEAL are both played,
				// and no card moves.
				SoundManager.PlaySound(SoundManager.instance.trapEffect,1,0);
				attackCountered = true;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == CardType.TRAP)
					{
						instance.players[targetId].hand.cards[i].PlayCard();
						index = i;
						break;
					}
				}
				
				for(int i=0;i<instance.players.Length;i++)
				{
					if(instance.players[i].nextPeerId == player)
					{
						for(int j=0;j<instance.players[i].hand.cards.Count;j++)
						{
							if(instance.players[i].hand.cards[j].type == CardType.STEAL)
							{
								instance.players[i].hand.cards[j].PlayCard();
								HistoryController.instance.AddEntry(instance.players[i],instance.players[i].hand.cards[j],instance.players[targetId]);
								if(attackCountered)
								{
									HistoryController.instance.AddEntry(instance.players[targetId],instance.players[targetId].hand.cards[index],instance.players[i],false);
								}
								break;
							}
						}
					}
				}
			}
			break;
		case "ReturnPlayer":
			
			newString = command.Substring(command.IndexOf(":") + 1);
			targetId = int.Parse(newString.Substring(0,1));
			typeId = int.Parse(newString.Substring(2));
			
			attackCountered = false;
			index = 0;
			
			if(!IsPlayerIndex(targetId))
				break;
			if(typeId > -1)
			{
				SoundManager.PlaySound(SoundManager.instance.returnEffect,1,0);
				cardType = (CardType)typeId;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == cardType)
					{
						Card stolenCard = instance.players[targetId].hand.cards[i];
						instance.players[targetId].hand.cards.Remove(stolenCard);
						instance.players[targetId].SortHand();
						
						for(int i2=0;i2<instance.players.Length;i2++)
						{
							if(instance.players[i2].nextPeerId == player)
							{
								for(int j=0;j<instance.players[i2].hand.cards.Count;j++)
								{
									if(instance.players[i2].hand.cards[j].type == CardType.RETURN_CARD)
									{
										instance.players[i2].hand.cards[j].PlayCard();
										HistoryController.instance.AddEntry(instance.players[i2],instance.players[i2].hand.cards[j],instance.players[targetId]);
										break;
									}
								}
								
								// The taken card belongs to no hand afterwards. It goes to
								// deck.ReturnExplosion and is then removed with RemoveCard(0).
								stolenCard.hand = null;
								instance.deck.ReturnExplosion(stolenCard);
								stolenCard.RemoveCard(0);
							}
						}
						
						break;
					}
				}
			}
			else
			{
				// Countered return: the trap and the RETURN_CARD are both played and logged, and
				// the target keeps its cards.
				SoundManager.PlaySound(SoundManager.instance.trapEffect,1,0);
				attackCountered=true;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == CardType.TRAP)
					{
						instance.players[targetId].hand.cards[i].PlayCard();
						index = i;
						break;
					}
				}
				
				for(int i=0;i<instance.players.Length;i++)
				{
					if(instance.players[i].nextPeerId == player)
					{
						for(int j=0;j<instance.players[i].hand.cards.Count;j++)
						{
							if(instance.players[i].hand.cards[j].type == CardType.RETURN_CARD)
							{
								instance.players[i].hand.cards[j].PlayCard();
								HistoryController.instance.AddEntry(instance.players[i],instance.players[i].hand.cards[j],instance.players[targetId],true);
								if(attackCountered)
								{
									HistoryController.instance.AddEntry(instance.players[targetId],instance.players[targetId].hand.cards[index],instance.players[i],false);
								}
								break;
							}
						}
					}
				}
			}
			
			break;
		case "ClonePlayer":
			
			newString = command.Substring(command.IndexOf(":") + 1);
			targetId = int.Parse(newString.Substring(0,1));
			typeId = int.Parse(newString.Substring(2));
			attackCountered = false;
			index = 0;
			
			if(!IsPlayerIndex(targetId))
				break;
			if(typeId > -1)
			{
				SoundManager.PlaySound(SoundManager.instance.copyEffect, 1, 0);
				cardType = (CardType)typeId;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == cardType)
					{
						// The target keeps its card. A new Card is created instead, with the
						// constructor receiving the type number plus one and the same variation.
						Card cloneCard = instance.players[targetId].hand.cards[i];
						Card newCard = new Card((int)cloneCard.type+1,cloneCard.variation);
						int localid = instance.players[targetId].hand.player.localId+1;
						// The copy starts at the target's seat plane, with the original's scale,
						// before it joins the sender's hand.
						Transform position = GameObject.Find("Player"+localid).transform.FindChild("Plane").transform;
						newCard.model.transform.position = position.position;
						newCard.model.transform.rotation = position.rotation;
						newCard.model.transform.localScale = cloneCard.model.transform.localScale;
						
						for(int i2=0;i2<instance.players.Length;i2++)
						{
							if(instance.players[i2].nextPeerId == player)
							{
								for(int j=0;j<instance.players[i2].hand.cards.Count;j++)
								{
									if(instance.players[i2].hand.cards[j].type == CardType.CLONE_CARD)
									{
										instance.players[i2].hand.cards[j].PlayCard();
										HistoryController.instance.AddEntry(instance.players[i2],instance.players[i2].hand.cards[j],instance.players[targetId]);
										break;
									}
								}
								
								newCard.hand = instance.players[i2].hand;
								instance.players[i2].hand.cards.Add(newCard);
								instance.players[i2].SortHand();
							}
						}
						
						break;
					}
				}
			}
			else
			{
				// Countered clone: no card is created, and both the trap and the CLONE_CARD are
				// played and logged.
				SoundManager.PlaySound(SoundManager.instance.trapEffect,1,0);
				attackCountered = true;
				for(int i=0;i<instance.players[targetId].hand.cards.Count;i++)
				{
					if(instance.players[targetId].hand.cards[i].type == CardType.TRAP)
					{
						instance.players[targetId].hand.cards[i].PlayCard();
						index = i;
						break;
					}
				}
				
				for(int i=0;i<instance.players.Length;i++)
				{
					if(instance.players[i].nextPeerId == player)
					{
						for(int j=0;j<instance.players[i].hand.cards.Count;j++)
						{
							if(instance.players[i].hand.cards[j].type == CardType.CLONE_CARD)
							{
								instance.players[i].hand.cards[j].PlayCard();
								HistoryController.instance.AddEntry(instance.players[i],instance.players[i].hand.cards[j],instance.players[targetId]);
								if(attackCountered)
								{
									HistoryController.instance.AddEntry(instance.players[targetId],instance.players[targetId].hand.cards[index],instance.players[i],false);
								}
								break;
							}
						}
					}
				}
			}
			
			break;
		}
	}

	private static bool IsPlayerIndex(int index)
	{
		// Accepts only an index inside the current array whose slot is filled, so parsed target
		// ids can be used safely.
		return instance.players != null && index >= 0 && index < instance.players.Length && instance.players[index] != null;
	}

	/// <summary>
	/// Expects InitPlayers to have run. The object parameter allows the method to be used as a
	/// DelayedCall callback.
	/// </summary>
	public void StartGame(object var=null)
	{		
		Debug.Log ("STARTING NEW GAME FROM NEXTPEER");

		Debug.Log ("Sending test command");
		SendCommand ("VersionGame:"+Application.version);
		
		gameOver = false;
		// Deals and first turns still scheduled from a previous start are cancelled before new
		// ones are scheduled.
		CancelInvoke ("DrawStartingCards");
		CancelInvoke ("StartFirstTurn");
		cameras[0].SetActive(false);
		cameras[1].SetActive(false);
		cameras[2].SetActive(true);
		DeckAnimations.Play ("BaseLayer.DeckStart",0,0);
		deck.CardsSplashEffect.SetActive(false);
		deck.CardsSplashEffect.SetActive(true);
		SoundManager.PlaySound(SoundManager.instance.deckStartHit,1.0f,1.0f);
		SoundManager.PlaySound(SoundManager.instance.deckStartHit,1.0f,1.0f+0.5f+0.0833333f);
		SoundManager.PlaySound(SoundManager.instance.deckStartHit,1.0f,1.0f+0.8333333f+0.0833333f);
		SoundManager.PlaySound(SoundManager.instance.deckStartHit,1.0f,1.0f+1.2500000f+0.0833333f);
		// Timeline: fade in at 0.5 s, deck label at 2.5 s, dealing at 3.5 s.
		Invoke ("StartFadeOutIntoGame",0.5f);
		Invoke ("ShowCurrentDeckLabel",2.5f);
		Invoke ("DrawStartingCards",3.5f);
		MenuBackground.SetActive(false);
		
		PlayMenuController.instance.gameObject.SetActive(false);
		
		// The exit button stays disabled until StartFirstTurn turns it back on.
		ExitGameButton.instance.gameObject.GetComponent<BoxCollider>().enabled = false;
		HistoryController.instance.ClearEntries();
		Debug.Log ("GAME STARTED IS TUTORIAL - "+isTutorial);
		switchingTurns = false;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	private void StartFadeOutIntoGame()
	{				
		gameObject.GetComponent<Fader>().StartFade(-1);				
	}
	
	public void ShowCurrentDeckLabel()
	{
		startDeckLabel.SetActive(false);
		startDeckLabel.SetActive(true);
		// deckType is zero-based, so deckType 4 is shown as "Deck 5".
		startDeckLabel.GetComponent<TextMesh>().text = "Deck "+(NextPeerManager.deckType+1).ToString();
		startDeckLabel.transform.FindChild("DeckNumShadow").GetComponent<TextMesh>().text = "Deck "+(NextPeerManager.deckType+1).ToString();
		Debug.Log("SHOWING DECK NUM");		
	}
	
	public void DrawStartingCards()
	{
		// A game cleared during the 3.5 s wait does not deal.
		if(gameOver) return;
		
		// The integer overload of Random.Range excludes the maximum, so rP is a valid index.
		int rP = Random.Range(0,players.Length);
        if (testGame)
            rP = 0;

		currentTurn = rP;
		
		// The deal order starts at the first player and wraps around. Example: 4 players with rP=2
		// are dealt in the order 2, 3, 0, 1.
		List<PlayerCard> l = new List<PlayerCard>();
		for(int i=rP;i<players.Length;i++)
		{
			l.Add(players[i]);
		}
		
		for(int i=0;i<rP;i++)
		{
			l.Add(players[i]);
		}
		
		float waitingTime = 0f;
		
		// Each deal is 0.25 s after the previous one. With 2 cards and 4 players that is 8 deals,
		// the last at 1.75 s, and waitingTime ends at 2.0.
		for(int i=0;i<howManyCardsToDealForEachPlayer;i++)
		{
			for(int j=0;j<l.Count;j++)
			{
				DelayedCall.call(waitingTime,(p)=>{
					deck.DrawCard(p as PlayerCard, false);
					(p as PlayerCard).SortHand();
				},l[j]);
				waitingTime+=0.25f;
			}
		}

		// The first turn follows 1 s after the last deal slot. Example: waitingTime 2.0 gives 3.0
		// s.
		if (testGame)
			Invoke ("StartFirstTurn", waitingTime + 1.0f);
		else {
			DelayedCall.call (waitingTime + 1.0f, (var) => {
				if(isBotGame){
                    StartFirstTurn ();
                }else{
                    // Network games do not call StartFirstTurn here. The local player is marked
                    // ready, PlayerReady is broadcast, and the sync event is registered 2.5 s
                    // later.
                    if(waitingForPlayers!=null)
					waitingForPlayers.SetActive (true);
					players [playerId].isReady = true;
					SendCommand ("PlayerReady");
					DelayedCall.call(2.5f,(vars)=>{
						Nextpeer.RegisterToSynchronizedEvent(START_GAME_SYNC_EVENT_NAME, System.TimeSpan.FromSeconds(30));
					});
				}
			});
		}
	}
	
	public void StartFirstTurn()
	{
		if(gameOver) return;
		
		startedGame = true;
		if(waitingForPlayers!=null)
		waitingForPlayers.SetActive (false);
		
		ExitGameButton.instance.gameObject.GetComponent<BoxCollider>().enabled = true;
		
		// Uses the first player chosen in DrawStartingCards and stops quietly if the table or that
		// player's avatar is missing.
		int rP = currentTurn;
		if(players==null || players[rP]==null || playerAvatars[players[rP].localId]==null)
			return;
		playerAvatars[players[rP].localId].transform.FindChild("AvatarGlow").gameObject.GetComponent<Animator>().SetTrigger("turn");
		for(int i=0;i<4;i++)
		{
			playerOnTurn[i].SetActive(false);
		}		

		playerOnTurn[players[rP].localId].SetActive(true);
		
		if(activePlayers>1)
		{
			// Only the local player's turn gets the countdown, the green end-turn button and the
			// timer, which appears after 1.35 s. Other players' turns show "∞" and a red button.
			if(rP == playerId)
			{
				GameObject.Find ("EndTurnLable").GetComponent<Collider>().enabled = true;
				countTurnTime = true;
				YourTurnObject.GetComponent<Animator>().Play ("Base Layer.YourTurnAnim",0,0.0f);
				if(!isTutorial)
				{
					turnAnim.SetBool ("shown",true);
					Invoke ("ShowTurnTimer",1.35f);
				}
				GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetBool ("onTurn",true);
				turnTimeLeft = baseTurnTime;
				turnTimer.text = baseTurnTime.ToString();
				EndTurnButton.GetComponent<Animator>().SetBool("down",false);
				DelayedCall.call(0.5f,ChangeTurnButtonToGreen);
				SoundManager.PlaySound(SoundManager.instance.yourTurnEffect,1.0f,0.0f);
			}
			else
			{
				countTurnTime = false;
				turnAnim.SetBool ("shown",false);
				turnTimer.GetComponent<Renderer>().enabled = false;
				GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetBool ("onTurn",false);
				turnTimer.text = "∞";
				EndTurnButton.GetComponent<Animator>().SetBool("down",true);
				DelayedCall.call(0.5f,ChangeTurnButtonToRed);
			}
		}
		
		currentTurn = rP;
		players[currentTurn].StartTurn();
		deck.cardsToDrawLabel.text = players[currentTurn].cardDraws.ToString();
		GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetInteger ("draws",players[currentTurn].cardDraws);
		Debug.Log("First turn is "+currentTurn);
		
		// Players still not ready when play begins are removed as having left. Tutorial and bot
		// games skip this.
		if(!isTutorial && !isBotGame){
			for(int i=0;i<players.Length;i++)
			{
				if(!players[i].isReady)
				{
					players[i].RemovePlayer("left");
				}
			}
		}
	}
	
	public void NextTurn()
	{
		// Ignored when no real game is running, or while a switch is already pending because
		// switchingTurns is set.
		if(activePlayers<=1 || players==null || currentTurn>=players.Length || gameOver || switchingTurns)
			return;
		
		switchingTurns = true;
		
		// Only the local player's own turn end is broadcast. When a remote EndTurn calls this
		// method, currentTurn is not playerId, so the command is not sent back.
		if(currentTurn == playerId)
		{
			SendCommand("EndTurn");
			turnAnim.SetBool ("shown",false);
			turnTimer.GetComponent<Renderer>().enabled = false;
			GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetBool ("onTurn",false);
			turnTimer.text = string.Empty;
			EndTurnButton.GetComponent<Animator>().SetBool("down",true);
			DelayedCall.call(0.5f,ChangeTurnButtonToRed);
			SoundManager.PlaySound(SoundManager.instance.endTurnClick, 1.0f, 0.0f);
		}
		// The next turn starts after the number of seconds returned by EndTurn(true) plus 1.
		Invoke("ContinueNextTurn",players[currentTurn].EndTurn(true)+1.0f);
	}
	
	private void ContinueNextTurn()
	{
		// Nothing happens once a result screen is showing. switchingTurns is then left set until
		// ClearGame or StartGame resets it.
		if(activePlayers<=1 || gameOver || YouWinObject.activeSelf || YoureDeadObject.activeSelf)
			return;
		
		currentTurn++;
		if(currentTurn == players.Length){
			currentTurn = 0;
		}
		
		// Dead players are skipped with wrap-around. Example: 3 players, currentTurn 2, player 0
		// dead: the order goes 0 (dead), then 1.
		while(players[currentTurn].isDead)
		{
			currentTurn++;
			if(currentTurn == players.Length)
				currentTurn = 0;
		}
		
		playerAvatars[players[currentTurn].localId].transform.FindChild("AvatarGlow").gameObject.GetComponent<Animator>().SetTrigger("turn");
		for(int i=0;i<4;i++)
		{
			playerOnTurn[i].SetActive(false);
		}
		
		playerOnTurn[players[currentTurn].localId].SetActive(true);
		
		if(activePlayers>1)
		{
			if(currentTurn == playerId)
			{
				// The end-turn label becomes tappable 2 s into the local turn.
				DelayedCall.call(2.0f,(var)=>{
					GameObject.Find ("EndTurnLable").GetComponent<Collider>().enabled = true;
				});

				countTurnTime = true;
				YourTurnObject.GetComponent<Animator>().Play ("Base Layer.YourTurnAnim",0,0.0f);
				if(!isTutorial)
				{
					turnAnim.SetBool ("shown",true);
					Invoke ("ShowTurnTimer",1.35f);
				}
				GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetBool ("onTurn",true);
				turnTimeLeft = baseTurnTime;
				turnTimer.text = baseTurnTime.ToString();
				SoundManager.PlaySound(SoundManager.instance.endTurnClick, 1.0f, 0.0f);
				EndTurnButton.GetComponent<Animator>().SetBool("down",false);
				DelayedCall.call(0.5f,ChangeTurnButtonToGreen);
                SoundManager.PlaySound(SoundManager.instance.yourTurnEffect, 1.0f, 0.0f);
                deck.EnableCollider();
			}
			else
			{
				countTurnTime = false;
				// A timer reveal still pending from the local player's previous turn is cancelled.
				CancelInvoke ("ShowTurnTimer");
				turnAnim.SetBool ("shown",false);
				turnTimer.GetComponent<Renderer>().enabled = false;
				GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetBool ("onTurn",false);
				turnTimer.text = string.Empty;
				EndTurnButton.GetComponent<Animator>().SetBool("down",true);
				DelayedCall.call(0.5f,ChangeTurnButtonToRed);
			}
		}

		if(players==null || currentTurn>=players.Length)
			return;

		if(players[currentTurn].isDead)
			return;
		
		players[currentTurn].StartTurn();
		deck.cardsToDrawLabel.text = players[currentTurn].cardDraws.ToString();
		GameObject.Find ("DrawCards_InfoPlate").GetComponent<Animator> ().SetInteger ("draws",players[currentTurn].cardDraws);
		
		// The switch is complete, so NextTurn can be used again.
		switchingTurns = false;
	}
	
	private void ChangeTurnButtonToGreen(object info)
	{
		EndTurnButton.GetComponent<Renderer> ().material = EndTurnGreenMaterial;
		EndTurnButtonGlow.SetActive(true);
	}
	
	private void ChangeTurnButtonToRed(object info)
	{
		EndTurnButton.GetComponent<Renderer> ().material = EndTurnRedMaterial;
		EndTurnButtonGlow.SetActive(false);
	}
	
	private void ShowTurnTimer()
	{
		turnTimer.GetComponent<Renderer> ().enabled = true;
	}
	
	private void OnColorUpdated(Color color){
		EndTurnButton.GetComponent<MeshRenderer>().material.color = color;
	}
	
	void Update()
	{
		// The countdown runs only on the local player's non-tutorial turn while the board is shown
		// and that player reports OnTurn.
		if(!isTutorial && BoardGame.activeSelf && countTurnTime && currentTurn==playerId && players!=null && players[currentTurn].OnTurn)
		{
			turnTimeLeft-=Time.deltaTime;
			if(turnTimeLeft>0)
			{
				turnTimer.text = ((int)(turnTimeLeft)).ToString();
				// In the last 3 s the end-turn label stops taking taps, and the timer ends the
				// turn instead.
				if(turnTimeLeft<3)
				{
					EndTurnButton.transform.Find("EndTurnLable").GetComponent<Collider>().enabled = false;
				}
			}
			else
			{
				// NextTurn may be reached again on later frames while turnTimeLeft stays negative.
				// switchingTurns makes those calls return until ContinueNextTurn finishes.
				turnTimer.text = "0";
				NextTurn();
			}
		}
		
		if(DailyBonusObject != null)
		{
			// Counts the daily-gift wait down by the frame time while it is positive.
			if(DailyBonusObject.GetComponent<DailyBonusScreen>().timeToGift.TotalSeconds>0)
			{
				DailyBonusObject.GetComponent<DailyBonusScreen>().timeToGift = DailyBonusObject.GetComponent<DailyBonusScreen>().timeToGift.Subtract(System.TimeSpan.FromSeconds(Time.deltaTime));
				string s = DailyBonusObject.GetComponent<DailyBonusScreen>().timeToGift.ToString ();
				if(DailyBonusTimer[0].text != s){
					// TimeSpan.ToString with a fractional part ends in ".fffffff", 8 characters.
					// Removing them leaves hh:mm:ss, so "05:12:09.4567890" is shown as "05:12:09".
					DailyBonusTimer[0].text = s.Substring(0,s.Length-8);
					DailyBonusTimer[1].text = s.Substring(0,s.Length-8);
				}
				if(DailyBonusCollect.activeSelf)
				{
					DailyBonusCollect.SetActive(false);
					DailyBonusTimer[0].gameObject.SetActive(true);
					DailyBonusTimer[1].gameObject.SetActive(true);
				}
			}
			else
			{
				// At zero, the COLLECT state is set up once. The activeSelf check stops it from
				// being repeated every frame.
				if(!DailyBonusCollect.activeSelf){
					DailyBonusTimer[0].text = "COLLECT";
					DailyBonusTimer[1].text = "COLLECT";
					DailyBonusCollect.SetActive(true);
					DailyBonusTimer[0].gameObject.SetActive(false);
					DailyBonusTimer[1].gameObject.SetActive(false);
				}
			}
			
		}
	}
	
	public void TurnAI()
	{
		// The player whose turn it is runs its own AI turn.
		players[currentTurn].TurnAI();
	}
}
