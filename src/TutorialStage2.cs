/*
 * Runs a scripted, timed tutorial match against a scripted opponent as a linear state machine held
 * in the integer stage. StartTutorial sets up the avatars and the mask. From then on, each step
 * either schedules the next step with Invoke or DelayedCall, or stops at a stage that waits for
 * input. TutorialScreenClicked, TutorialButtonClicked, TutorialEnemyTurn and the DidUse* handlers
 * each act only when stage holds the value the previous step left, then advance it and schedule
 * what follows. Popups, narration audio and chat balloons all go through the shared popupWindow,
 * lastSound and enemyChats fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stages run 0 to 48, then jump to 123–125 while a revealed card is shown, and return to 25; each
/// value names the single input the tutorial will accept next.
/// </summary>
public class TutorialStage2 : MonoBehaviour {

	/// <summary>
	/// Set in Awake so other scripts can forward clicks and card uses here; only the most recently
	/// awoken instance is kept.
	/// </summary>
	public static TutorialStage2 instance;
	
	public Texture playerAvatar;
	public Texture enemyAvatar;
	/// <summary>
	/// Moved in local y to limit what the player can touch: 20.5 is the resting position, and -36.2
	/// is used whenever a single hand card is to be played.
	/// </summary>
	public GameObject mask;
	/// <summary>
	/// One collider reused as the draw-deck target (z 1.31) or the end-turn target (z 7.23);
	/// TutorialButtonClicked decides what a click does from stage, not from where the button sits.
	/// </summary>
	public GameObject button;
	public GameObject popupHandTap;
	public GameObject popupHand;
	public GameObject popupWindow;
	public GameObject popupArrow;
	/// <summary>
	/// Indexed 0 to 16 by SetPopUpText, with tutorialAudios read at the same index, so both arrays
	/// need at least 17 entries.
	/// </summary>
	[TextArea(3,10)]
	public string[] tutorialTexts; // Tutorial texts
	public SoundEffect[] tutorialAudios;
	public GameObject[] enemyChats;
	public SoundEffect[] chatAudios;  // Sounds of chat
	/// <summary>
	/// Per-balloon target scale, multiplied by 93 in ShowEnemyChat; enemyChats, chatAudios and this
	/// array share indices 0 to 9.
	/// </summary>
	public Vector3[] chatBaloonScales;
	/// <summary>
	/// Narration of the open popup, kept so ClosePopup can cut it off when the player moves on.
	/// </summary>
	AudioSource lastSound;

	/// <summary>
	/// Written by nearly every step; public, so it can be read or set from outside.
	/// </summary>
	public int stage = 0;

	/// <summary>
	/// Disabling here keeps the input handlers inert until the tutorial is explicitly enabled and
	/// started.
	/// </summary>
	void Awake () {
		instance = this;
		enabled = false;

		// Fill empty texts
		for (int i=0; i<tutorialTexts.Length; ++i) {
			// Only empty strings are replaced, e.g. an empty entry 4 becomes "Text4"; a null entry
			// does not equal string.Empty and stays null.
			if (tutorialTexts[i] == string.Empty)
				tutorialTexts [i] = "Text" + i; 
		}
	}
	
	/// <summary>
	/// Entry point. Awake leaves the component disabled; the DidUse* handlers and the input
	/// handlers return early unless it is enabled, as TutorialMenuController.StartTutorial does
	/// before GameController calls this.
	/// </summary>
	public void StartTutorial() {
		// Resets the state machine; the first popup appears after a two-second pause.
		stage = 0;
		Invoke ("ShowWelcomeText", 2.0f);
		ExitGameButton.instance.gameObject.SetActive (false);
		button.SetActive (false);
		mask.SetActive (true);
		mask.transform.localPosition = new Vector3 (0, 20.5f, 0);

		ChatBubbleController.instance.gameObject.SetActive (false);
		// Avatar slots are found by scene name ("Avatar_1", "Avatar_2"), while the name labels
		// come from GameController.playerAvatars, so both must refer to the same objects.
		GameObject.Find ("Avatar_" + 1).transform.FindChild ("Avatar_ImageHolder").GetComponent<Renderer> ().material.mainTexture = playerAvatar;
		GameController.instance.playerAvatars [0].transform.FindChild ("Player_Name").GetComponent<TextMesh>().text = "Player";
		GameObject.Find ("Avatar_" + 2).transform.FindChild ("Avatar_ImageHolder").GetComponent<Renderer> ().material.mainTexture = enemyAvatar;
		GameController.instance.playerAvatars [1].transform.FindChild ("Player_Name").GetComponent<TextMesh>().text = "Opponent";
	}

	/// <summary>
	/// Stage 1 waits for a screen tap, which TutorialScreenClicked turns into ShowBasicExplanation.
	/// </summary>
	void ShowWelcomeText() {
		SetPopUpText (0);
		OpenPopup ();
		stage = 1;
	}
	
	void ShowBasicExplanation() {
		SetPopUpText (1);
		OpenPopup ();
		stage = 3;
	}

	/// <summary>
	/// Clears gameOver and the history before dealing, so the tutorial match starts from a fresh
	/// table.
	/// </summary>
	void DoFirstDraw() {
		GameController.instance.gameOver = false;
		HistoryController.instance.ClearEntries ();
		Invoke ("DoCardDraws", 0.5f);
	}
	
	/// <summary>
	/// Deals two cards to each player, starting with index 1 and wrapping round to index 0.
	/// </summary>
	void DoCardDraws() {
		int daPlayer = 1;
		
		GameController.instance.currentTurn = daPlayer;
		// Rotates the player array to start at index 1; with two players the order is [1, 0].
		List<PlayerCard> players = new List<PlayerCard> ();
		for (int i=daPlayer; i<GameController.instance.players.Length; ++i)
			players.Add (GameController.instance.players[i]);
		for (int i=0; i<daPlayer; ++i)
			players.Add (GameController.instance.players [i]);
		
		float delay = 0;
		// Each draw is 0.25 s after the previous one; with two players, four draws fire at 0,
		// 0.25, 0.5 and 0.75 s, leaving delay at 1.0, so StartFirstTurn runs 2.0 s after dealing
		// starts.
		for (int j=0; j<2; ++j) {
			for (int i=0; i<players.Count; ++i) {
				DelayedCall.call(delay, delegate(object p) {
					GameController.instance.deck.DrawCard (p as PlayerCard, false);
					(p as PlayerCard).SortHand();
				}, players[i]);
				delay += 0.25f;
			}
		}
		
		Invoke ("StartFirstTurn", delay + 1.0f); 
	}

	/// <summary>
	/// The next steps chain by fixed delays: chat 0 after 1.5 s, an opponent draw 2.5 s later, then
	/// the turn passes and chat 1 shows before the first draw prompt.
	/// </summary>
	public void StartFirstTurn() {
		GameController.instance.StartFirstTurn ();
		Invoke ("EnemySayCrush", 1.5f);
	}
	
	public void EnemySayCrush() {
		StartCoroutine(ShowEnemyChat(0));
		Invoke ("EnemyDrawCard", 2.5f);
	}
	
	public void EnemyDrawCard() {
		GameController.instance.deck.DrawCard (GameController.instance.players [1], true);
		GameController.instance.players [1].SortHand ();

		Invoke ("EnemyEndTurn", 1.5f);
	}
	
	public void EnemyEndTurn() {
		GameController.instance.NextTurn();
		Invoke ("StartFirstPlayerTurn", 2.5f);
	}
	
	public void StartFirstPlayerTurn() {
		StartCoroutine(ShowEnemyChat(1));
		Invoke ("ShowDraw1", 2.5f);
	}

	/// <summary>
	/// Stage 5 waits for the deck button; the hand-tap pointer and button get an extra y offset
	/// when GameController.iPadCameraSetUp is set.
	/// </summary>
	public void ShowDraw1 () {
		SetPopUpText (2);
		OpenPopup ();
		// Sets y to -32.4 + 5.2 = -27.2, the popup position used by every prompt that points at
		// the deck.
		popupWindow.transform.localPosition = new Vector3 (-12.7f, -32.4f+5.2f, -17.2f);
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.679f);
		popupHandTap.SetActive (true);
		button.SetActive (true);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 1.31f);
		stage = 5;
	}
	
	public void ShowCopyInfo () {
		SetPopUpText (3);
		OpenPopup ();

		// Lifts the card at hand index 2 into view; TutorialScreenClicked at stage 7 then
		// restricts input to that same index.
		iTween.MoveTo (GameController.instance.players [0].hand.cards [2].model, iTween.Hash ("position", new Vector3 (5, 60, 0), "islocal", false, "time", 0.4f));
		stage = 7;		
	}

	/// <summary>
	/// Invoked after the highlighted card is played; the enabled check keeps normal games from
	/// triggering tutorial steps.
	/// </summary>
	public void DidUseCopy() {
		if (!enabled)
			return;
		popupHand.SetActive(false);
		mask.transform.localPosition = new Vector3 (0, 20.5f, 0);
		Invoke ("SayThankYou", 2.5f);
	}
	
	public void SayThankYou() {
		StartCoroutine(ShowEnemyChat(2));
		Invoke ("EndFirstPlayerTurn", 3.5f);
	}
	
	/// <summary>
	/// Stage 9 waits for the end-turn button, which calls GameController.NextTurn and sets stage 10
	/// for TutorialEnemyTurn.
	/// </summary>
	public void EndFirstPlayerTurn() {
		SetPopUpText (4);
		OpenPopup ();
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.442f);
		popupHandTap.SetActive (true);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 7.23f);
		button.SetActive (true);
		stage = 9;
	}
	
	/// <summary>
	/// Second opponent turn: draw, chat 4 after 2.5 s, then the turn passes back 3.5 s later and
	/// ShowAttackUse follows.
	/// </summary>
	public void EnemyDrawCard2() {
		GameController.instance.deck.DrawCard (GameController.instance.players [1], true);
		GameController.instance.players [1].SortHand ();
		
		Invoke ("EnemySayCheck", 2.5f);
	}
	
	public void EnemySayCheck() {
		StartCoroutine(ShowEnemyChat(4));
		Invoke ("EnemyEndTurn2", 3.5f);
	}

	public void EnemyEndTurn2() {
		GameController.instance.NextTurn();
		Invoke ("ShowAttackUse", 2.5f);
	}
	
	/// <summary>
	/// Highlights hand index 0; stage 12 means the next screen tap enables only that card.
	/// </summary>
	public void ShowAttackUse () {
		SetPopUpText (5);
		OpenPopup ();
		iTween.MoveTo (GameController.instance.players [0].hand.cards [0].model, iTween.Hash ("position", new Vector3 (5, 60, 0), "islocal", false, "time", 0.4f));
		stage = 12;
	}

	public void DidUseAttack() {
		if (!enabled)
			return;
		popupHand.SetActive(false);
		mask.transform.localPosition = new Vector3 (0, 20.5f, 0);
		Invoke ("ShowDraw2", 2.5f);
	}
	
	public void ShowDraw2 () {
		SetPopUpText (6);
		OpenPopup ();
		popupWindow.transform.localPosition = new Vector3 (-12.7f, -32.4f+5.2f, -17.2f);
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.679f);
		popupHandTap.SetActive (true);
		button.SetActive (true);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 1.31f);
		stage = 14;
	}

	public void ShowReturnInfo() {
		SetPopUpText(7);
		OpenPopup ();
		iTween.MoveTo (GameController.instance.players [0].hand.cards [2].model, iTween.Hash ("position", new Vector3 (5, 60, 0), "islocal", false, "time", 0.4f));
		stage = 16;
	}
	
	/// <summary>
	/// Sets stage 18 before the delayed mocking chat, so no click handler matches during the wait.
	/// </summary>
	public void DidUseReturn() {
		if (!enabled)
			return;
		popupHand.SetActive (false);
		stage = 18;
		mask.transform.localPosition = new Vector3 (0, 20.5f, 0);
		Invoke ("MockAfterReturn", 2.5f);
	}
	
	public void MockAfterReturn() {
		StartCoroutine(ShowEnemyChat(5));
		Invoke ("EndFirstPlayerTurn2", 3.5f);
	}
	
	public void EndFirstPlayerTurn2() {
		SetPopUpText (8);
		OpenPopup ();
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.442f);
		popupHandTap.SetActive (true);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 7.23f);
		button.SetActive (true);
		stage = 19;
	}

	/// <summary>
	/// Called 3.5 s after the opponent played its drawn card at stage 21; chat 6, then another draw
	/// and the scripted attack.
	/// </summary>
	public void EnemySayFuck() {
		StartCoroutine(ShowEnemyChat(6));
		Invoke ("EnemyDrawSkip", 3.5f);
	}

	public void EnemyDrawSkip() {
		GameController.instance.deck.DrawCard (GameController.instance.players [1], true);
		GameController.instance.players [1].SortHand ();
		
		Invoke ("EnemyUseAttack", 1.5f);
	}
	
	public void EnemyUseAttack() {
		// Feeds the opponent's attack on player 0 through the same command path
		// GameController.RecieveCommand uses for other commands, with the fixed second argument
		// shown.
		GameController.RecieveCommand ("AttackPlayer:" + 0, "456031669184949936");
		Invoke ("EnemySayAttack", 2.5f);
	}
	
	public void EnemySayAttack() {
		StartCoroutine(ShowEnemyChat(7));
		// The turn change is scheduled on GameController, and the player prompt waits 2 s longer
		// (5.5 s), so it appears after the turn has passed.
		GameController.instance.Invoke ("NextTurn", 3.5f);
		Invoke ("StartPlayerTurn3", 3.5f + 2f);
	}
	
	public void StartPlayerTurn3() {
		SetPopUpText (9);
		OpenPopup ();
		stage = 22;
		iTween.MoveTo (GameController.instance.players [0].hand.cards [1].model, iTween.Hash ("position", new Vector3 (5, 60, 0), "islocal", false, "time", 0.4f));
	}

	/// <summary>
	/// Shows popup 10; stage becomes 123 so taps are ignored, and 3 s later 124 lets a tap hide the
	/// revealed card.
	/// </summary>
	public void DidUseFuture() {
		if (!enabled)
			return;
		popupHand.SetActive(false);
		stage = 24;
		mask.transform.localPosition = new Vector3 (0, 20.5f, 0);
		SetPopUpText (10);
		OpenPopup ();
		stage = 123;
		DelayedCall.call (3.0f, delegate(object obj) {
			stage = 124;
		}, null);
	}

	/// <summary>
	/// Reached from stage 124 via TutorialScreenClicked after HideFutureCard; the popup fades out
	/// before ShowDraw3 reopens it 0.8 s later.
	/// </summary>
	public void ContinueAfterFuture() {
		ClosePopup ();
		Invoke ("ShowDraw3", 0.8f);
	}

	public void ShowDraw3 () {
		SetPopUpText (11);
		OpenPopup ();
		popupWindow.transform.localPosition = new Vector3 (-12.7f, -32.4f+5.2f, -17.2f);
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.679f);
		popupHandTap.SetActive (true);
		button.SetActive (true);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 1.31f);
		stage = 25;
	}

	/// <summary>
	/// Highlights hand index 1 for the shuffle step; stage 27 waits for the tap that enables only
	/// that card.
	/// </summary>
	public void ShowShuffleInfo() {
		SetPopUpText(12);
		OpenPopup ();
		iTween.MoveTo (GameController.instance.players [0].hand.cards [1].model, iTween.Hash ("position", new Vector3 (5, 60, 0), "islocal", false, "time", 0.4f));
		stage = 27;
	}
	
	public void DidUseShuffle() {
		if (!enabled)
			return;
		popupHand.SetActive (false);
		stage = 29;
		mask.transform.localPosition = new Vector3 (0, 20.5f, 0);
		Invoke ("ContinueAfterShuffle", 4.5f);
	}


	/// <summary>
	/// The 4.5 s wait gives the shuffle time to finish before the next deck prompt at stage 30.
	/// </summary>
	public void ContinueAfterShuffle() {
		SetPopUpText (13);
		OpenPopup ();
		popupWindow.transform.localPosition = new Vector3 (-12.7f, -32.4f+5.2f, -17.2f);
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.679f);
		popupHandTap.SetActive (true);
		button.SetActive (true);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 1.31f);

		stage = 30;
	}

	public void ShowEndTurnForPlayer() {
		SetPopUpText (14);
		OpenPopup ();
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.442f);
		popupHandTap.SetActive (true);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 7.23f);
		button.SetActive (true);
		stage = 31;
	}

	public void EnemyUseSkip() {
		GameController.RecieveCommand ("PlayCard:" + 2, "456031669184949936");
		Invoke ("EnemyEndTurnAfterSkip", 2.5f);
	}
	
	public void EnemyEndTurnAfterSkip() {
		GameController.instance.NextTurn();
		Invoke ("ShowDecisionDialogue", 2.5f);
	}

	/// <summary>
	/// Offers two ways forward at stage 44: the enlarged deck button (TutorialButtonClicked) or
	/// hand index 1 (DidUseSkip); both end at ShowEndTurnForPlayer2.
	/// </summary>
	void ShowDecisionDialogue() {
		SetPopUpText (15);
		OpenPopup ();
		stage = 44;
		popupWindow.transform.localPosition = new Vector3 (-12.7f, -32.4f+5.2f, -17.2f);
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.679f);
		popupHandTap.SetActive (true);
		button.SetActive (true);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 1.31f);

		// y becomes 20.5 - 56.7 = -36.2, the same mask position used for single-card prompts.
		mask.transform.localPosition = new Vector3 (0, 20.5f-56.7f, 0);
		// Moves the button to the origin and scales it to 20, so most of the board counts as the
		// deck target; ShowEndTurnForPlayer2 sets the scale back to 10.
		button.transform.localPosition = new Vector3 (0, 0, 0);
		button.transform.localScale = new Vector3 (20, 1, 20);

		popupHand.transform.localPosition = new Vector3 (-4.0123f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.633f);
		popupHand.SetActive (true);
		GameController.instance.players [0].hand.EnableCards (false);
		GameController.instance.players [0].hand.cards [1].model.GetComponent<Collider> ().enabled = true;
	}

	/// <summary>
	/// Acts only at stage 44, so uses of the card at other stages leave the tutorial alone apart
	/// from hiding the pointer.
	/// </summary>
	public void DidUseSkip() {
		popupHand.SetActive (false);
		if (stage == 44) {
			stage = 45;
			mask.transform.localPosition = new Vector3 (0, 20.5f, 0);
			ClosePopup();
			button.SetActive(false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
			Invoke ("ShowEndTurnForPlayer2", 3.0f);
		}
	}

	/// <summary>
	/// Plays every EXPLOSION card in player 0's hand, then moves to the end-turn prompt 3 s later;
	/// a hand without one goes straight to the prompt.
	/// </summary>
	public void UseExplosionForPlayer() {
		for (int i = 0; i < GameController.instance.players [0].hand.cards.Count; ++i) {
			if (GameController.instance.players[0].hand.cards[i].type == CardType.EXPLOSION)
				GameController.instance.players[0].hand.cards[i].PlayCard();
		}

		Invoke ("ShowEndTurnForPlayer2", 3.0f);
	}

	public void ShowEndTurnForPlayer2() {
		SetPopUpText (16);
		OpenPopup ();
		popupHandTap.transform.localPosition = new Vector3 (-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.442f);
		popupHandTap.SetActive (true);
		// Restores the normal button size after ShowDecisionDialogue enlarged it to 20.
		button.transform.localScale = new Vector3 (10, 1, 10);
		button.transform.localPosition = new Vector3 (1.56f, 27.0f + (GameController.iPadCameraSetUp ? 8.0f : 0), 7.23f);
		button.SetActive (true);
		stage = 46;
	}

	/// <summary>
	/// Last scripted step: chat 9 and the mask hidden, with no further stage change.
	/// </summary>
	public void EnemySayExplode() {
		StartCoroutine(ShowEnemyChat(9));
		mask.SetActive (false);
	}

	/// <summary>
	/// Called when the opponent's turn begins; stages 10, 20, 32 and 47 pick the scripted action,
	/// and any other stage does nothing.
	/// </summary>
	public void TutorialEnemyTurn() {
		if (!enabled)
			return;
		if (stage == 10) {
			stage = 11;
			StartCoroutine(ShowEnemyChat(3));
			Invoke("EnemyDrawCard2", 2.5f);
		}
		else if (stage == 20) {
			stage = 21;
			// The drawn card is played 0.4 s later through DelayedCall, with no popup or pointer
			// in between.
			Card drawned = GameController.instance.deck.DrawCard (GameController.instance.players [1], true);
			GameController.instance.players [1].SortHand ();
			DelayedCall.call (0.4f, drawned.PlayCard, null);
			Invoke ("EnemySayFuck", 3.5f);
		}
		else if (stage == 32) {
			stage = 33;
			StartCoroutine(ShowEnemyChat(8));
			Invoke ("EnemyUseSkip", 3.5f);
		} else if (stage == 47) {
			stage = 48;
			Card drawned = GameController.instance.deck.DrawCard (GameController.instance.players [1], true);
			GameController.instance.players [1].SortHand ();
			DelayedCall.call (0.4f, drawned.PlayCard, null);
			// A zero delay runs EnemySayExplode through Invoke on a later frame rather than
			// immediately.
			Invoke ("EnemySayExplode", 0);
		}
	}

	/// <summary>
	/// Each stage that shows the button has one branch here; the branch advances stage first, so
	/// repeated clicks during the delay fall through to no branch.
	/// </summary>
	public void TutorialButtonClicked() {
		if (!enabled)
			return;
		if (stage == 5) {
			stage = 6;
			// Triggers the deck's own click handler, so the draw goes through the same path as a
			// normal game.
			GameController.instance.deck.OnMouseUpAsButton();
			ClosePopup();
			Invoke("ShowCopyInfo", 1.2f);
			button.SetActive(false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
		} else if (stage == 9) {
			stage = 10;
			// Ends the player's turn directly; the follow-up runs when TutorialEnemyTurn sees
			// stage 10.
			GameController.instance.NextTurn();
			button.SetActive(false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
			ClosePopup();
		} else if (stage == 14) {
			stage = 15;
			GameController.instance.deck.OnMouseUpAsButton();
			ClosePopup();
			Invoke("ShowReturnInfo", 1.2f);
			button.SetActive(false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
		} else if (stage == 19) {
			stage = 20;
			GameController.instance.NextTurn();
			button.SetActive(false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
			ClosePopup();
		} else if (stage == 25) {
			stage = 26;
			GameController.instance.deck.OnMouseUpAsButton();
			ClosePopup();
			Invoke("ShowShuffleInfo", 1.2f);
			button.SetActive(false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
		} else if (stage == 30) {
			stage = 31;
			GameController.instance.deck.OnMouseUpAsButton();
			ClosePopup();
			Invoke("ShowEndTurnForPlayer", 1.2f);
			button.SetActive(false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
		} else if (stage == 31) {
			stage = 32;
			GameController.instance.NextTurn();
			button.SetActive(false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
			ClosePopup();
		} else if (stage == 44) {
			stage = 45;
			// At the decision stage the deck is drawn from, then the pointer and mask are reset
			// and explosions in hand are played 0.4 s later.
			GameController.instance.deck.OnMouseUpAsButton();
			mask.transform.localPosition = new Vector3 (0, 20.5f, 0);
			ClosePopup ();
			button.SetActive (false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
			popupHand.SetActive (false);
			Invoke ("UseExplosionForPlayer", 0.4f);
		} else if (stage == 46) {
			stage = 47;
			GameController.instance.NextTurn();
			ClosePopup ();
			button.SetActive (false);
			popupArrow.SetActive (false);
			popupHandTap.SetActive (false);
		}
	}

	/// <summary>
	/// Handles taps anywhere on the screen; popups that only need reading advance here, and stages
	/// 7, 12, 16, 22 and 27 hand control to a single card.
	/// </summary>
	public void TutorialScreenClicked() {
		if (!enabled)
			return;
		if (stage == 1) {
			stage = 2;
			ClosePopup();
			Invoke("ShowBasicExplanation", 0.8f);
		} else if (stage == 3) {
			stage = 4;
			ClosePopup();
			Invoke("DoFirstDraw", 0.8f);
		} else if (stage == 7) {
			stage = 8;
			// For single-card steps, the hand is sorted, all cards are disabled, and then only the
			// collider of the highlighted index is re-enabled, so the player can only play that
			// card.
			popupHand.transform.localPosition = new Vector3(-4.0123f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.577f);
			popupHand.SetActive(true);
			ClosePopup();
			GameController.instance.players[0].SortHand();
			mask.transform.localPosition = new Vector3 (0, -36.2f, 0);
			GameController.instance.players[0].hand.EnableCards(false);
			GameController.instance.players[0].hand.cards[2].model.GetComponent<Collider>().enabled = true;
		} else if (stage == 12) {
			stage = 13;
			popupHand.transform.localPosition = new Vector3(-4.0123f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.78f);
			popupHand.SetActive(true);
			ClosePopup();
			GameController.instance.players[0].SortHand();
			mask.transform.localPosition = new Vector3 (0, -36.2f, 0);
			GameController.instance.players[0].hand.EnableCards(false);
			GameController.instance.players[0].hand.cards[0].model.GetComponent<Collider>().enabled = true;
		} else if (stage == 16) {
			stage = 17;
			popupHand.transform.localPosition = new Vector3(-4.0123f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.577f);
			popupHand.SetActive(true);
			ClosePopup();
			GameController.instance.players[0].SortHand();
			mask.transform.localPosition = new Vector3 (0, -36.2f, 0);
			GameController.instance.players[0].hand.EnableCards(false);
			GameController.instance.players[0].hand.cards[2].model.GetComponent<Collider>().enabled = true;
		} else if (stage == 22) {
			stage = 23;
			popupHand.transform.localPosition = new Vector3(-4.0123f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.633f);
			popupHand.SetActive(true);
			ClosePopup();
			GameController.instance.players[0].SortHand();
			mask.transform.localPosition = new Vector3 (0, -36.2f, 0);
			GameController.instance.players[0].hand.EnableCards(false);
			GameController.instance.players[0].hand.cards[1].model.GetComponent<Collider>().enabled = true;
		} else if (stage == 27) {
			stage = 28;
			popupHand.transform.localPosition = new Vector3(-4.0123f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0), -17.633f);
			popupHand.SetActive(true);
			ClosePopup();
			GameController.instance.players[0].SortHand();
			mask.transform.localPosition = new Vector3 (0, -36.2f, 0);
			GameController.instance.players[0].hand.EnableCards(false);
			GameController.instance.players[0].hand.cards[1].model.GetComponent<Collider>().enabled = true;
		} else if (stage == 124) {
			stage = 125;
			GameController.instance.deck.HideFutureCard();
			Invoke("ContinueAfterFuture", 1.0f);
		}

	}

	/// <summary>
	/// Animates a balloon from zero to 1.15×, 0.85× and then 1.0× of chatBaloonScales[which] × 93;
	/// e.g. a base of (1,1,1) passes through 106.95, 79.05 and 93, holds for 3.15 s and shrinks
	/// away, about 3.95 s in total.
	/// </summary>
	public IEnumerator ShowEnemyChat(int which) {
		GameObject newPhrase = enemyChats[which];
		// Detaching the balloon makes localScale act as world scale, so the 93 multiplier does not
		// depend on its former parent.
		newPhrase.transform.parent = null;
		newPhrase.SetActive (true);
		if (chatAudios[which] != null)
			SoundManager.PlaySound (chatAudios[which], 1, 0);
		newPhrase.transform.localScale = new Vector3 (0, 0, 0);
		iTween.ScaleTo (newPhrase, iTween.Hash ("scale", chatBaloonScales [which] * 93 * 1.15f, "time", 0.25f, "easeType", "linear"));
		
		yield return new WaitForSeconds (0.25f);
		
		iTween.ScaleTo (newPhrase, iTween.Hash ("scale", chatBaloonScales [which] * 93 * 0.85f, "time", 0.15f, "easeType", "linear"));
		
		yield return new WaitForSeconds (0.15f);
		
		iTween.ScaleTo (newPhrase, iTween.Hash ("scale", chatBaloonScales [which] * 93, "time", 0.15f, "easeType", "linear"));
		
		yield return new WaitForSeconds (3.15f);
		
		iTween.ScaleTo (newPhrase, iTween.Hash ("scale", new Vector3 (0, 0, 0), "time", 0.25f, "easeType", "linear"));
		
		yield return new WaitForSeconds (0.25f);
		newPhrase.SetActive (false);
	}

	/// <summary>
	/// Stops the narration first, then lets the Animator play the hide animation before
	/// DisablePopup deactivates the window 0.7 s later.
	/// </summary>
	public void ClosePopup() {
		if (lastSound != null) {
			lastSound.Stop();
			lastSound = null;
		}
		popupWindow.GetComponent<Animator> ().SetBool ("shown", false);
		Invoke ("DisablePopup", 0.7f);
	}
	
	public void DisablePopup() {
		popupWindow.SetActive (false);
	}
	
	/// <summary>
	/// Cancelling the pending DisablePopup keeps a popup reopened within 0.7 s of closing from
	/// being deactivated by the earlier close.
	/// </summary>
	public void OpenPopup() {
		CancelInvoke ("DisablePopup");
		popupWindow.SetActive (true);
	}
	
	/// <summary>
	/// The text object is found by the child name "TutorialText" on every call; narration plays
	/// only when the entry has a clip, and lastSound is left unchanged otherwise.
	/// </summary>
	public void SetPopUpText(int which) {
		popupWindow.transform.FindChild ("TutorialText").GetComponent<TextMesh> ().text = tutorialTexts [which];
		if (tutorialAudios[which].clip != null) {
			lastSound = SoundManager.PlaySound (tutorialAudios [which], 1, 0);
		}
	}
}
