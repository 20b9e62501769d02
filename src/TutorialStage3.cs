/*
 * Runs a scripted two-player tutorial match whose progress lives in the integer stage field.
 * Player actions arrive through TutorialButtonClicked, TutorialScreenClicked, DidUseSteal,
 * DidUseAttack and DidDrawNewCard, and turn changes arrive through TutorialEnemyTurn; most of
 * these branch on stage, move it on, and schedule the next step with Invoke or DelayedCall. Enemy
 * moves are scripted: draws go through the shared deck and plays are sent as commands to
 * GameController. Popups show indexed tutorial texts with optional audio, and chat bubbles animate
 * indexed enemy phrases. The component starts disabled, and every input and turn handler returns
 * at once while it is disabled.
 */
using UnityEngine;
using System.Collections;

public class TutorialStage3 : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts reach the tutorial through it; a later Awake replaces it.
	/// </summary>
	public static TutorialStage3 instance;

	public Texture playerAvatar;
	public Texture enemyAvatar;

	public GameObject mask;
	public GameObject button;
	public GameObject popupHandTap;
	public GameObject popupHand;
	public GameObject popupWindow;
	public GameObject popupArrow;

	/// <summary>
	/// Indexed by SetPopUpText, which is called with indices 0 to 4; tutorialAudios must line up
	/// with it index for index.
	/// </summary>
	[TextArea(3, 10)]
	public string[] tutorialTexts;
	public SoundEffect[] tutorialAudios;

	/// <summary>
	/// Parallel to chatAudios and chatBaloonScales, all indexed by ShowEnemyChat; phrases 0 through
	/// 13 are used, so each array needs at least 14 entries.
	/// </summary>
	public GameObject[] enemyChats;
	public SoundEffect[] chatAudios;
	public Vector3[] chatBaloonScales;

	/// <summary>
	/// Audio started by the last SetPopUpText, kept so ClosePopup can stop it.
	/// </summary>
	private AudioSource lastSound;

	/// <summary>
	/// Positive values step through the scripted turns; -2 means the explosion text awaits a tap,
	/// -4 blocks input until the coin popup appears, and -5 means the coin popup awaits a tap.
	/// </summary>
	public int stage;

	void Awake()
	{
		instance = this;
		// The enabled flag doubles as the tutorial-active switch that the handlers below check
		// first.
		enabled = false;
		for (int i=0; i<tutorialTexts.Length; i++)
		{
			// An empty slot gets a placeholder built from its index, e.g. slot 2 becomes "Text2".
			if (tutorialTexts[i] == string.Empty)
			{
				tutorialTexts[i] = "Text" + i.ToString();
			}
		}
	}

	public void StartTutorial()
	{
		// At stage 0 no handler does anything until ShowWelcomeText sets stage 1 two seconds
		// later.
		stage = 0;
		
		Invoke("ShowWelcomeText", 2.0f);
		
		ExitGameButton.instance.gameObject.SetActive(false);
		
		button.SetActive(false);
		mask.SetActive(true);

		ChatBubbleController.instance.gameObject.SetActive(false);
		
		popupWindow.transform.localPosition = new Vector3(-12.7f, -27.2f, -17.2f);

		// Avatars 1 and 2 are looked up by scene object name, while the name labels are reached
		// through playerAvatars 0 and 1.
		GameObject.Find("Avatar_" + 1).transform.FindChild("Avatar_ImageHolder").GetComponent<Renderer>().material.mainTexture = playerAvatar;
		GameController.instance.playerAvatars[0].transform.FindChild("Player_Name").GetComponent<TextMesh>().text = "Player";
		GameObject.Find("Avatar_" + 2).transform.FindChild("Avatar_ImageHolder").GetComponent<Renderer>().material.mainTexture = enemyAvatar;
		GameController.instance.playerAvatars[1].transform.FindChild("Player_Name").GetComponent<TextMesh>().text = "Opponent";
	}

	void ShowWelcomeText()
	{
		SetPopUpText(0);
		OpenPopup();
		stage = 1;
	}

	void DoFirstDraw()
	{
		GameController.instance.gameOver = false;

		HistoryController.instance.ClearEntries();

		Invoke("DoCardDraws", 0.5f);
	}

	/// <summary>
	/// With lastPlayer 0 the two loops list players in index order; another value rotates the
	/// order, e.g. 1 with three players gives 1, 2, 0.
	/// </summary>
	void DoCardDraws()
	{
		// set current turn to last player
		int lastPlayer = 0;
		GameController.instance.currentTurn = lastPlayer;
		
		// players list sorted by draw order
		System.Collections.Generic.List<PlayerCard> playersList = new System.Collections.Generic.List<PlayerCard>();
		// add in normal order first
		for (int i=lastPlayer; i<GameController.instance.players.Length; i++)
		{
			playersList.Add(GameController.instance.players[i]);
		}
		// add previous players from start
		for (int i=0; i<lastPlayer; i++)
		{
			playersList.Add(GameController.instance.players[i]);
		}
		
		// Worked timing for two players: 3 rounds of 2 draws are scheduled at 0, 0.25 up to 1.25
		// s, time ends at 1.5, and StartFirstTurn runs at 2.5 s.
		int cardsToDeal = 3;
		
		// for each card to deal
		float time = 0.0f;
		for (int i=0; i<cardsToDeal; i++)
		{
			// for each player in correct draw order
			for (int j=0; j<playersList.Count; j++)
			{
				// The player goes in as the callback argument instead of being captured, since a
				// for-loop variable such as j is one variable shared by every delegate made in the
				// loop.
				DelayedCall.call(time, delegate(object p) {
					GameController.instance.deck.DrawCard(p as PlayerCard, false);
					(p as PlayerCard).SortHand();
				}, playersList[j]);
				
				time += 0.25f;
			}
		}

		Invoke("StartFirstTurn", time + 1.0f);
	}

	public void StartFirstTurn()
	{
		GameController.instance.StartFirstTurn();

		Invoke("ShowDrawNow", 1.5f);
	}

	public void ShowDrawNow()
	{
		StartCoroutine(ShowEnemyChat(0));
		Invoke("DoDraw1", 3.5f);
	}

	public void DoDraw1()
	{
		// On the iPad camera set-up the tap hint moves up 11.6 units and the button 8 units.
		popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0.0f), -17.679f);
		popupHandTap.SetActive(true);
		button.SetActive(true);
		button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8.0f : 0.0f), 1.31f);

		// Stage 3 makes the next button click draw from the deck.
		stage = 3;
	}

	public void ShowStealInfo()
	{
		SetPopUpText(1);
		OpenPopup();
		// Needs at least four cards in the player's hand; the card at index 3 is raised to world
		// position (5, 60, 0) and turned 180 degrees about y.
		iTween.MoveTo(GameController.instance.players[0].hand.cards[3].model, iTween.Hash("position", new Vector3(5f, 60f, 0.0f), "islocal", false, "time", 0.4f));
        iTween.RotateTo(GameController.instance.players[0].hand.cards[3].model, new Vector3(0, 180, 0), 0.4f);

		stage = 5;
	}

	/// <summary>
	/// At stage 6 the steal play continues the script. In any other stage it starts the coin-card
	/// popup: the stage is saved in beforeCoinStage, -4 blocks input, and after 3.5 s the popup
	/// shows with stage -5 until a tap restores the saved stage.
	/// </summary>
	public void DidUseSteal()
	{
		if (!enabled)
			return;

		if (stage == 6)
		{
			popupHand.SetActive(false);
			mask.transform.localPosition = new Vector3(0f, 20.5f, 0f);

			Invoke("EndTurn1", 2.5f);
		}
		else
		{
			StartCoroutine(ShowEnemyChat(6));
			beforeCoinStage = stage;
			stage = -4;
			mask.SetActive(true);
			mask.transform.localPosition = new Vector3(0f, 20.5f, 0f);
			DelayedCall.call(3.5f, delegate(object var) {
					SetPopUpText(4);
					OpenPopup();
					stage = -5;
					
					Card coinCard = null;
					// Takes the first coin card found in the hand.
					for (int i=0; i<GameController.instance.players[0].hand.cards.Count; i++)
					{
						if (GameController.instance.players[0].hand.cards[i].type == CardType.COIN_CARD)
						{
							coinCard = GameController.instance.players[0].hand.cards[i];
							break;
						}
					}
					
					// With no coin card in the hand, the popup shows with no card lifted.
					if (coinCard != null)
					{
						iTween.MoveTo(coinCard.model, iTween.Hash("position", new Vector3(5f, 60f, 0.0f), "islocal", false, "time", 0.4f));
						iTween.RotateTo(coinCard.model, new Vector3(0, 180, 0), 0.4f);
					}
				});
		}
	}

	public void EndTurn1()
	{
		popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0.0f), -17.442f);
		popupHandTap.SetActive(true);
		button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8.0f : 0.0f), 7.23f);
		button.SetActive(true);

		// Stage 7 makes the next button click pass the turn.
		stage = 7;
	}

	/// <summary>
	/// Runs after TutorialEnemyTurn at stage 8; chains EnemyEndTurn1 after 1.5 s and DoDraw2 2.5 s
	/// after that.
	/// </summary>
	public void EnemyDraw1()
	{
		GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
		GameController.instance.players[1].SortHand();

		Invoke("EnemyEndTurn1", 1.5f);
	}

	public void EnemyEndTurn1()
	{
		GameController.instance.NextTurn();

		Invoke("DoDraw2", 2.5f);
	}

	public void DoDraw2()
	{
		popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0.0f), -17.679f);
		popupHandTap.SetActive(true);
		button.SetActive(true);
		button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8.0f : 0.0f), 1.31f);

		stage = 9;
	}

	public void ShowTrapInfo()
	{
		SetPopUpText(2);
		OpenPopup();
		iTween.MoveTo(GameController.instance.players[0].hand.cards[4].model, iTween.Hash("position", new Vector3(5f, 60f, 0.0f), "islocal", false, "time", 0.4f));
		iTween.RotateTo(GameController.instance.players[0].hand.cards[4].model, new Vector3(0, 180, 0), 0.4f);

		stage = 11;
	}

	public void EndTurn2()
	{
		popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0.0f), -17.442f);
		popupHandTap.SetActive(true);
		button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8.0f : 0.0f), 7.23f);
		button.SetActive(true);

		stage = 13;
	}

	/// <summary>
	/// Sends the scripted steal as a game command under the same fixed sender id that every
	/// scripted enemy play in this class uses.
	/// </summary>
	public void EnemyPlaySteal()
	{
		GameController.RecieveCommand("StealPlayer:0,-1", "456031669184949936");
		Invoke("EnemySayArghh", 2.5f);
	}

	public void EnemySayArghh()
	{
		StartCoroutine(ShowEnemyChat(3));
		Invoke("EnemyDraw2", 3.5f);
	}

	public void EnemyDraw2()
	{
		GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
		GameController.instance.players[1].SortHand();

		Invoke("EnemyEndTurn2", 1.5f);
	}

	public void EnemyEndTurn2()
	{
		GameController.instance.NextTurn();

		Invoke("TauntEnemy1", 2.5f);
	}

	public void TauntEnemy1()
	{
		StartCoroutine(ShowEnemyChat(4));
		Invoke("DoDraw3", 3.5f);
	}

	public void DoDraw3()
	{
		popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0.0f), -17.679f);
		popupHandTap.SetActive(true);
		button.SetActive(true);
		button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8.0f : 0.0f), 1.31f);
		
		stage = 16;
	}

	// invokes

	public void EnableDecision1()
	{
		// Stage -2 holds until a screen tap, which sets 17 and schedules EnableAttack1.
		stage = -2;
		
		// text about explosions
		SetPopUpText(3);
		OpenPopup();
	}

	/// <summary>
	/// Unmasks and enables the whole player hand; at stage 18 a card play moves on through
	/// DidUseAttack, or the turn end moves on through TutorialEnemyTurn.
	/// </summary>
	public void EnableAttack1()
	{
		mask.transform.localPosition = new Vector3(0f, -36.2f, 0f);
		GameController.instance.players[0].hand.EnableCards(true);
		button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8.0f : 0.0f), 7.23f);
		button.SetActive(true);
		mask.SetActive(false);
		button.SetActive(false);
		
		stage = 18;
	}

	/// <summary>
	/// Any card play reported while enabled counts here, whatever its type.
	/// </summary>
	public void DidUseAttack()
	{
		if (!enabled)
			return;
		
		mask.transform.localPosition = new Vector3(0f, 20.5f, 0f);
		stage = 19;
		
		Invoke("EnemyTaunt1", 2.5f);
	}

	public void EnemyTaunt1()
	{
		StartCoroutine(ShowEnemyChat(5));
	}

	/// <summary>
	/// The enemy skips drawing only when the top deck card (index 0) is a steal and the player's
	/// first hand card is not an attack; it then plays a skip. Otherwise it draws: a steal leads to
	/// EnemyPlaySteal2 and a coin card to EnemyEndTurn3.
	/// </summary>
	public void EnemyDraw3()
	{
		if (GameController.instance.deck.cards[0].type == CardType.STEAL && GameController.instance.players[0].hand.cards[0].type != CardType.ATTACK)
		{
			Invoke("EnemyPlaySkip", 1.5f);
		}
		else
		{
			// no steal to spoil, really draw card
			Card drawnCard = GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
			GameController.instance.players[1].SortHand();

			if (drawnCard.type == CardType.STEAL)
			{
				Invoke("EnemyPlaySteal2", 1.5f);
			}
			else if (drawnCard.type == CardType.COIN_CARD)
			{
				Invoke("EnemyEndTurn3", 1.5f);
			}
		}
	}

	public void EnemyPlaySteal2()
	{
		GameController.RecieveCommand("StealPlayer:0,0", "456031669184949936");
		Invoke("EnemySayUsefull", 2.5f);
		
		stage = 23;
	}

	public void EnemyPlaySkip()
	{
		GameController.RecieveCommand("PlayCard:2", "456031669184949936");
		Invoke("EnemyEndTurn3", 2.5f);
		
		stage = 22;
	}

	public void EnemySayUsefull()
	{
		StartCoroutine(ShowEnemyChat(7));
		Invoke("EnemyEndTurn3", 3.5f);
	}

	public void EnemyEndTurn3()
	{
		GameController.instance.NextTurn();
	}

	// next draws

	public void EnemyDraw4()
	{
		// The enemy plays a skip only when it holds one and the player holds none, e.g. player
		// without a skip and enemy with one gives a skip, while both holding one gives a draw.
		bool iHaveSkip = false;
		for (int i=0; i<GameController.instance.players[0].hand.cards.Count; i++)
		{
			if (GameController.instance.players[0].hand.cards[i].type == CardType.SKIP)
			{
				iHaveSkip = true;
				break;
			}
		}

		bool enemyHasSkip = false;
		for (int i=0; i<GameController.instance.players[1].hand.cards.Count; i++)
		{
			if (GameController.instance.players[1].hand.cards[i].type == CardType.SKIP)
			{
				enemyHasSkip = true;
				break;
			}
		}

		if (!iHaveSkip && enemyHasSkip)
		{
			Invoke("EnemyPlaySkip2", 1.5f);
		}
		else
		{
			Card drawnCard = GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
			GameController.instance.players[1].SortHand();

			// A drawn explosion gets a chat line and is played 0.5 s later, and the turn end then
			// waits 3.5 s instead of 1.5 s.
			if (drawnCard.type == CardType.EXPLOSION)
			{
				CheckExplosionSay(true);

				DelayedCall.call(0.5f, drawnCard.PlayCard);

				Invoke("EnemyEndTurn4", 3.5f);
			}
			else
			{
				Invoke("EnemyEndTurn4", 1.5f);
			}
		}
	}

	public void EnemyPlaySkip2()
	{
		GameController.RecieveCommand("PlayCard:2", "456031669184949936");
		Invoke("EnemyEndTurn3", 2.5f);
		
		stage = 26;
	}

	public void EnemyEndTurn4()
	{
		GameController.instance.NextTurn();
		
		stage = 26;
	}

	/// <summary>
	/// Repeats the EnemyDraw4 rule for the next enemy turn, ending through EnemyEndTurn5.
	/// </summary>
	public void EnemyDraw5()
	{
		bool iHaveSkip = false;
		for (int i=0; i<GameController.instance.players[0].hand.cards.Count; i++)
		{
			if (GameController.instance.players[0].hand.cards[i].type == CardType.SKIP)
			{
				iHaveSkip = true;
				break;
			}
		}
		
		bool enemyHasSkip = false;
		for (int i=0; i<GameController.instance.players[1].hand.cards.Count; i++)
		{
			if (GameController.instance.players[1].hand.cards[i].type == CardType.SKIP)
			{
				enemyHasSkip = true;
				break;
			}
		}
		
		if (!iHaveSkip && enemyHasSkip)
		{
			Invoke("EnemyPlaySkip3", 1.5f);
		}
		else
		{
			Card drawnCard = GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
			GameController.instance.players[1].SortHand();
			
			if (drawnCard.type == CardType.EXPLOSION)
			{
				CheckExplosionSay(true);

				DelayedCall.call(0.5f, drawnCard.PlayCard);
				
				Invoke("EnemyEndTurn5", 3.5f);
			}
			else
			{
				Invoke("EnemyEndTurn5", 1.5f);
			}
		}
	}

	public void EnemyEndTurn5()
	{
		// The turn passes and stage moves to 27 only while the enemy hand is non-null; otherwise
		// neither changes.
		if (GameController.instance.players[1].hand != null)
		{
			GameController.instance.NextTurn();
			
			stage = 27;
		}
	}

	public void EnemyPlaySkip3()
	{
		GameController.RecieveCommand("PlayCard:2", "456031669184949936");
		Invoke("EnemyEndTurn5", 2.5f);
	}

	/// <summary>
	/// Same rule again, ending through EnemyEndTurn6, which sets stage 29.
	/// </summary>
	public void EnemyDraw6()
	{
		bool iHaveSkip = false;
		for (int i=0; i<GameController.instance.players[0].hand.cards.Count; i++)
		{
			if (GameController.instance.players[0].hand.cards[i].type == CardType.SKIP)
			{
				iHaveSkip = true;
				break;
			}
		}
		
		bool enemyHasSkip = false;
		for (int i=0; i<GameController.instance.players[1].hand.cards.Count; i++)
		{
			if (GameController.instance.players[1].hand.cards[i].type == CardType.SKIP)
			{
				enemyHasSkip = true;
				break;
			}
		}
		
		if (!iHaveSkip && enemyHasSkip)
		{
			Invoke("EnemyPlaySkip6", 1.5f);
		}
		else
		{
			Card drawnCard = GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
			GameController.instance.players[1].SortHand();
			
			if (drawnCard.type == CardType.EXPLOSION)
			{
				CheckExplosionSay(true);
				
				DelayedCall.call(0.5f, drawnCard.PlayCard);
				
				Invoke("EnemyEndTurn6", 3.5f);
			}
			else
			{
				Invoke("EnemyEndTurn6", 1.5f);
			}
		}
	}

	public void EnemyPlaySkip6()
	{
		GameController.RecieveCommand("PlayCard:2", "456031669184949936");
		Invoke("EnemyEndTurn6", 2.5f);
	}

	public void EnemyEndTurn6()
	{
		if (GameController.instance.players[1].hand != null)
		{
			GameController.instance.NextTurn();
			
			stage = 29;
		}
	}

	/// <summary>
	/// Same rule again, ending through EnemyEndTurn7, which sets stage 31.
	/// </summary>
	public void EnemyDraw7()
	{
		bool iHaveSkip = false;
		for (int i=0; i<GameController.instance.players[0].hand.cards.Count; i++)
		{
			if (GameController.instance.players[0].hand.cards[i].type == CardType.SKIP)
			{
				iHaveSkip = true;
				break;
			}
		}
		
		bool enemyHasSkip = false;
		for (int i=0; i<GameController.instance.players[1].hand.cards.Count; i++)
		{
			if (GameController.instance.players[1].hand.cards[i].type == CardType.SKIP)
			{
				enemyHasSkip = true;
				break;
			}
		}
		
		if (!iHaveSkip && enemyHasSkip)
		{
			Invoke("EnemyPlaySkip4", 1.5f);
		}
		else
		{
			Card drawnCard = GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
			GameController.instance.players[1].SortHand();
			
			if (drawnCard.type == CardType.EXPLOSION)
			{
				CheckExplosionSay(true);
				
				DelayedCall.call(0.5f, drawnCard.PlayCard);
				
				Invoke("EnemyEndTurn7", 3.5f);
			}
			else
			{
				Invoke("EnemyEndTurn7", 1.5f);
			}
		}
	}

	public void EnemyPlaySkip4()
	{
		GameController.RecieveCommand("PlayCard:2", "456031669184949936");
		Invoke("EnemyEndTurn7", 2.5f);
	}

	public void EnemyEndTurn7()
	{
		if (GameController.instance.players[1].hand != null)
		{
			GameController.instance.NextTurn();
			
			stage = 31;
		}
	}

	/// <summary>
	/// Same rule again, ending through EnemyEndTurn8, which sets stage 33.
	/// </summary>
	public void EnemyDraw8()
	{
		bool iHaveSkip = false;
		for (int i=0; i<GameController.instance.players[0].hand.cards.Count; i++)
		{
			if (GameController.instance.players[0].hand.cards[i].type == CardType.SKIP)
			{
				iHaveSkip = true;
				break;
			}
		}
		
		bool enemyHasSkip = false;
		for (int i=0; i<GameController.instance.players[1].hand.cards.Count; i++)
		{
			if (GameController.instance.players[1].hand.cards[i].type == CardType.SKIP)
			{
				enemyHasSkip = true;
				break;
			}
		}
		
		if (!iHaveSkip && enemyHasSkip)
		{
			Invoke("EnemyPlaySkip5", 1.5f);
		}
		else
		{
			Card drawnCard = GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
			GameController.instance.players[1].SortHand();
			
			if (drawnCard.type == CardType.EXPLOSION)
			{
				CheckExplosionSay(true);
				
				DelayedCall.call(0.5f, drawnCard.PlayCard);
				
				Invoke("EnemyEndTurn8", 3.5f);
			}
			else
			{
				Invoke("EnemyEndTurn8", 1.5f);
			}
		}
	}

	public void EnemyPlaySkip5()
	{
		GameController.RecieveCommand("PlayCard:2", "456031669184949936");
		Invoke("EnemyEndTurn8", 2.5f);
	}

	public void EnemyEndTurn8()
	{
		if (GameController.instance.players[1].hand != null)
		{
			GameController.instance.NextTurn();
			
			stage = 33;
		}
	}

	/// <summary>
	/// Last scripted enemy draw: no skip check, no chat and no scheduled turn end; a drawn
	/// explosion is still played after 0.5 s.
	/// </summary>
	public void EnemyDraw9()
	{
		Card drawnCard = GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
		GameController.instance.players[1].SortHand();

		if (drawnCard.type == CardType.EXPLOSION)
		{
			DelayedCall.call(0.5f, drawnCard.PlayCard);
		}
	}
	
	/// <summary>
	/// A future card shows enemy phrase 8; a coin card opens the coin popup as DidUseSteal does,
	/// but after 0.8 s and lifting the drawn card; a defuse shows phrase 13 and bumps both
	/// explosion counters.
	/// </summary>
	public void DidDrawNewCard(Card drawnCard)
	{
		if (!enabled)
			return;

		if (drawnCard.type == CardType.FUTURE)
		{
			StartCoroutine(ShowEnemyChat(8));
		}
		else if (drawnCard.type == CardType.COIN_CARD)
		{
			beforeCoinStage = stage;
			stage = -4;
			mask.SetActive(true);
			mask.transform.localPosition = new Vector3(0f, 20.5f, 0f);
			DelayedCall.call(0.8f, delegate(object var) {
				SetPopUpText(4);
				OpenPopup();
				stage = -5;
				
				iTween.MoveTo(drawnCard.model, iTween.Hash("position", new Vector3(5f, 60f, 0.0f), "islocal", false, "time", 0.4f));
				iTween.RotateTo(drawnCard.model, new Vector3(0, 180, 0), 0.4f);
			});
		}
		else if (drawnCard.type == CardType.DEFUSE)
		{
			StartCoroutine(ShowEnemyChat(13));
			pDefuseSays ++;
			eDefuseSays ++;
		}
	}
	
	/// <summary>
	/// Stage to return to when the coin popup is tapped away; -1 until a coin popup first opens.
	/// </summary>
	private int beforeCoinStage = -1;
	/// <summary>
	/// Read by CheckExplosionSay; zero means that side's first-explosion phrase has not been used.
	/// </summary>
	private int pDefuseSays;
	private int eDefuseSays;

	/// <summary>
	/// The first call per side shows phrase 9 (enemy) or 11 (player) and bumps its counter; later
	/// calls show 10 or 12. A defuse draw bumps both first, e.g. defuse drawn, then enemy explosion
	/// shows 10.
	/// </summary>
	public void CheckExplosionSay(bool enemy)
	{
		if (enemy)
		{
			if (eDefuseSays == 0)
			{
				eDefuseSays ++;
				StartCoroutine(ShowEnemyChat(9));
			}
			else
			{
				StartCoroutine(ShowEnemyChat(10));
			}
		}
		else
		{
			if (pDefuseSays == 0)
			{
				pDefuseSays ++;
				StartCoroutine(ShowEnemyChat(11));
			}
			else
			{
				StartCoroutine(ShowEnemyChat(12));
			}
		}
	}

	/// <summary>
	/// Maps the stage at a turn change to the next scripted enemy move. Stages 18 and 19 both lead
	/// to 20, 20 to 24 all lead to 26, and stages with no branch, such as 25 or 28, do nothing.
	/// </summary>
	public void TutorialEnemyTurn()
	{
		if (!enabled)
			return;
		
		if (stage == 8)
		{
			StartCoroutine(ShowEnemyChat(1));

			Invoke("EnemyDraw1", 2.5f);
		}
		else if (stage == 14)
		{
			stage = 15;
			StartCoroutine(ShowEnemyChat(2));
			Invoke("EnemyPlaySteal", 3.5f);
		}
		else if (stage == 18)
		{
			stage = 20;
			Invoke("EnemyDraw3", 0.5f);
		}
		else if (stage == 19)
		{
			stage = 20;
			Invoke("EnemyDraw3", 0.5f);
		}
		else if (stage > 19 && stage < 25)
		{
			stage = 26;
			Invoke("EnemyDraw4", 0.5f);
		}
		else if (stage == 26)
		{
			stage = 27;
			Invoke("EnemyDraw5", 0.5f);
		}
		else if (stage == 27)
		{
			stage = 28;
			Invoke("EnemyDraw6", 0.5f);
		}
		else if (stage == 29)
		{
			stage = 30;
			Invoke("EnemyDraw7", 0.5f);
		}
		else if (stage == 31)
		{
			stage = 32;
			Invoke("EnemyDraw8", 0.5f);
		}
		else if (stage == 33)
		{
			stage = 34;
			Invoke("EnemyDraw9", 0.5f);
		}
	}

	/// <summary>
	/// Stages 3, 9 and 16 draw through the deck's click handler and schedule the next step; stages
	/// 7, 13, 18 and 22 pass the turn and close the popup; any other stage ignores the click.
	/// </summary>
	public void TutorialButtonClicked()
	{
		if (!enabled)
			return;

		if (stage == 3)
		{
			stage = 4;
			
			GameController.instance.deck.OnMouseUpAsButton();
			Invoke("ShowStealInfo", 1.2f);
			button.SetActive(false);
			popupHandTap.SetActive(false);
		}
		else if (stage == 7)
		{
			stage = 8;

			GameController.instance.NextTurn();
			button.SetActive(false);
			popupArrow.SetActive(false);
			popupHandTap.SetActive(false);
			ClosePopup();
		}
		else if (stage == 9)
		{
			stage = 10;
			
			GameController.instance.deck.OnMouseUpAsButton();
			Invoke("ShowTrapInfo", 1.2f);
			button.SetActive(false);
			popupHandTap.SetActive(false);
		}
		else if (stage == 13)
		{
			stage = 14;
			
			GameController.instance.NextTurn();
			button.SetActive(false);
			popupArrow.SetActive(false);
			popupHandTap.SetActive(false);
			ClosePopup();
		}
		else if (stage == 16)
		{
			stage = 17;
			
			GameController.instance.deck.OnMouseUpAsButton();
			Invoke("EnableDecision1", 0.4f);
			button.SetActive(false);
			popupHandTap.SetActive(false);
		}
		else if (stage == 18)
		{
			stage = 23;
			
			GameController.instance.NextTurn();
			button.SetActive(false);
			popupArrow.SetActive(false);
			popupHandTap.SetActive(false);
			ClosePopup();
		}
		else if (stage == 20)
		{
			stage = 21;
			
			GameController.instance.deck.OnMouseUpAsButton();
			Invoke("EndTurn3", 0.4f);
			button.SetActive(false);
			popupHandTap.SetActive(false);
		}
		else if (stage == 22)
		{
			stage = 23;
			
			GameController.instance.NextTurn();
			
			button.SetActive(false);
			popupArrow.SetActive(false);
			popupHandTap.SetActive(false);
			ClosePopup();
		}
	}

	/// <summary>
	/// Taps dismiss the popups shown at stages 1, 5, 11, -2 and -5; any other stage ignores them.
	/// </summary>
	public void TutorialScreenClicked()
	{
		if (!enabled)
			return;

		if (stage == 1)
		{
			stage = 2;
			
			ClosePopup();
			
			Invoke("DoFirstDraw", 0.8f);
		}
		else if (stage == 5)
		{
			stage = 6;
			
			popupHand.transform.localPosition = new Vector3(-3.982f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0.0f), -17.524f);
			popupHand.SetActive(true);

			ClosePopup();
			
			GameController.instance.players[0].SortHand();

			mask.transform.localPosition = new Vector3(0f, -36.2f, 0f);
			GameController.instance.players[0].hand.EnableCards(false);
			// After the hand is disabled, the collider at index 3 alone is turned back on, so only
			// that card takes clicks.
			GameController.instance.players[0].hand.cards[3].model.GetComponent<Collider>().enabled = true;
		}
		else if (stage == 11)
		{
			stage = 12;
			
			ClosePopup();
			
			GameController.instance.players[0].SortHand();
			Invoke("EndTurn2", 1.5f);
		}
		else if (stage == -2)
		{
			stage = 17;
			
			ClosePopup();

			Invoke("EnableAttack1", 0.4f);
		}
		else if (stage == -5)
		{
			// Returns to the stage saved when the coin popup began.
			stage = beforeCoinStage;

			ClosePopup();
			mask.SetActive(false);
			GameController.instance.players[0].SortHand();
		}
	}

	/// <summary>
	/// Bubble timeline: grow to 1.15 of rest size in 0.25 s, dip to 0.85 in 0.15 s, settle in 0.15
	/// s, hold 3.15 s, shrink to zero in 0.25 s, then hide; 3.95 s in all. Rest size is the
	/// chatBaloonScales entry times 93, e.g. (1,1,1) peaks at 106.95 and dips to 79.05.
	/// </summary>
	public IEnumerator ShowEnemyChat(int which)
	{
		GameObject newPhrase = enemyChats[which];

		// With no parent, localScale equals world scale, so the tweened sizes do not depend on a
		// former parent's scale.
		newPhrase.transform.parent = null;
		newPhrase.SetActive(true);
		
		if (chatAudios[which].clip != null)
			SoundManager.PlaySound(chatAudios[which], 1.0f, 0.0f);
		
		newPhrase.transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.ScaleTo(newPhrase, iTween.Hash("scale", chatBaloonScales[which] * 93f * 1.15f, "time", 0.25f, "easeType", "linear"));
		
		yield return new WaitForSeconds(0.25f);
		
		iTween.ScaleTo(newPhrase, iTween.Hash("scale", chatBaloonScales[which] * 93f * 0.85f, "time", 0.15f, "easeType", "linear"));
		
		yield return new WaitForSeconds(0.15f);
		
		iTween.ScaleTo(newPhrase, iTween.Hash("scale", chatBaloonScales[which] * 93f, "time", 0.15f, "easeType", "linear"));
		
		yield return new WaitForSeconds(3.15f);
		
		iTween.ScaleTo(newPhrase, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.25f, "easeType", "linear"));
		
		yield return new WaitForSeconds(0.25f);
		
		newPhrase.SetActive(false);
	}

	/// <summary>
	/// Stops the popup's voice line, starts the hide animation and deactivates the window 0.7 s
	/// later.
	/// </summary>
	public void ClosePopup()
	{
		if (lastSound != null)
		{
			lastSound.Stop();
			lastSound = null;
		}

		popupWindow.GetComponent<Animator>().SetBool("shown", false);
		Invoke("DisablePopup", 0.7f);
	}
	
	public void DisablePopup()
	{
		popupWindow.SetActive(false);
	}
	
	public void OpenPopup()
	{
		// Cancelling the pending DisablePopup keeps a popup reopened within 0.7 s of closing from
		// being hidden.
		CancelInvoke("DisablePopup");
		popupWindow.SetActive(true);
	}

	/// <summary>
	/// Both tutorialTexts and tutorialAudios must hold the index; the started sound is kept so
	/// ClosePopup can stop it.
	/// </summary>
	public void SetPopUpText(int which)
	{
		popupWindow.transform.FindChild("TutorialText").GetComponent<TextMesh>().text = tutorialTexts[which];
		if (tutorialAudios[which].clip != null)
			lastSound = SoundManager.PlaySound(tutorialAudios[which], 1.0f, 0.0f);
	}
}
