/*
 * Runs a scripted first game as a staged tutorial, with each step keyed by the integer stage
 * field. Timed Invoke and DelayedCall chains show popups, draw and play cards and show enemy chat
 * bubbles. The public handlers TutorialScreenClicked, TutorialButtonClicked and TutorialEnemyTurn
 * move the stage forward only when it holds the exact value each branch expects. Stages with no
 * branch (-1, 123) therefore ignore input while an animation finishes. The popup helpers pair
 * SetPopUpText with OpenPopup and ClosePopup, and lastSound lets a close stop the narration that
 * the matching open started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStage1 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last instance that woke up.
    /// </summary>
    public static TutorialStage1 instance;

    public Texture playerAvatar, enemyAvatar;

    /// <summary>
    /// Placed at local y 20.5 while the popups are narrating and at y -36.2 while the player must
    /// touch cards in the hand.
    /// </summary>
    public GameObject mask;

    public GameObject button;

    public GameObject popupHandTap;

    public GameObject popupHand;

    public GameObject popupWindow;

    public GameObject popupArrow;

    /// <summary>
    /// Indexed in parallel with tutorialAudios by SetPopUpText. The steps use indexes 0 to 13, so
    /// both arrays need at least 14 entries.
    /// </summary>
    [TextArea(3, 10)]
    public string[] tutorialTexts;

    public SoundEffect[] tutorialAudios;
    /// <summary>
    /// enemyChats, chatAudios and chatBaloonScales are indexed together by ShowEnemyChat. Indexes 0
    /// to 4 are used, so each array needs at least 5 entries.
    /// </summary>
    public GameObject[] enemyChats;
    public SoundEffect[] chatAudios;
    public Vector3[] chatBaloonScales;

    /// <summary>
    /// Narration started by the latest SetPopUpText call, kept so that ClosePopup can stop it.
    /// </summary>
    private AudioSource lastSound;

    /// <summary>
    /// Current tutorial step. Each handler branch tests one exact value, and values 123, 124 and
    /// 125 belong to the See the Future sub-steps.
    /// </summary>
    public int stage;


    void Awake()
    {
        instance = this;
        // Starts disabled, and every input handler returns at once while enabled is false, so
        // tutorial callbacks are ignored until the component is enabled.
        enabled = false;
    }

    public void StartTutorial()
    {
        stage = 0;

        // The welcome popup appears 2 seconds later and sets stage to 1, which is the first value
        // TutorialScreenClicked reacts to.
        Invoke("ShowWelcomeText", 2f);

        ExitGameButton.instance.gameObject.SetActive(false);

        button.SetActive(false);

        mask.SetActive(true);
        // Same mask position that DidUseFuture and DidUseSkip restore after the hand steps.
        mask.transform.localPosition = new Vector3(0f, 20.5f, 0f);

        ChatBubbleController.instance.gameObject.SetActive(false);

        // Avatar_1 and Avatar_2 are looked up by name, while the name labels go through
        // playerAvatars[0] and [1], so both lookups must refer to the same seats.
        GameObject.Find("Avatar_" + 1).transform.FindChild("Avatar_ImageHolder").GetComponent<Renderer>().material.mainTexture = playerAvatar;
        // Player_Name is a TextMesh
        GameController.instance.playerAvatars[0].transform.FindChild("Player_Name").GetComponent<TextMesh>().text = "Player";

        GameObject.Find("Avatar_" + 2).transform.FindChild("Avatar_ImageHolder").GetComponent<Renderer>().material.mainTexture = enemyAvatar;
        // Player_Name is a TextMesh
        GameController.instance.playerAvatars[1].transform.FindChild("Player_Name").GetComponent<TextMesh>().text = "Opponent";
    }

    void ShowWelcomeText()
    {
        SetPopUpText(0);

        OpenPopup();

        stage = 1;
    }

    void ShowBasicExplanation()
    {
        SetPopUpText(1);

        OpenPopup();

        stage = 3;
    }

    /// <summary>
    /// Clears gameOver and the history before dealing, then deals after half a second.
    /// </summary>
    void DoFirstDraw()
    {
        GameController.instance.gameOver = false;

        HistoryController.instance.ClearEntries();

        Invoke("DoCardDraws", 0.5f);
    }

    /// <summary>
    /// With winner fixed at 0, the two loops build the list in order players[0], players[1], and so
    /// on, starting from the winner and wrapping around.
    /// </summary>
    void DoCardDraws()
    {
        int winner = 0;

        GameController.instance.currentTurn = winner;

        List<PlayerCard> playersToDraw = new List<PlayerCard>();

        for (int i = winner; i < GameController.instance.players.Length; i++)
        {
            playersToDraw.Add(GameController.instance.players[i]);
        }

        for (int i = 0; i < winner; i++)
        {
            playersToDraw.Add(GameController.instance.players[i]);
        }

        float delay = 0f;

        // Runs once, so each player draws exactly one card, 0.25 s after the previous one. With
        // two players the draws fall at 0 s and 0.25 s, delay ends at 0.5, and StartFirstTurn runs
        // at 1.5 s.
        for (int i = 0; i < 1; i++)
        {
            for (int j = 0; j < playersToDraw.Count; j++)
            {
                // The player is passed as the callback argument rather than captured, so each
                // delayed call draws for its own entry in playersToDraw.
                DelayedCall.call(delay, (p) =>
                {
                    GameController.instance.deck.DrawCard(p as PlayerCard, false);

                    (p as PlayerCard).SortHand(null);

                }, playersToDraw[j]);

                delay += 0.25f;
            }
        }

        Invoke("StartFirstTurn", delay + 1f);
    }

    public void StartFirstTurn()
    {
        GameController.instance.StartFirstTurn();

        Invoke("ShowHowManyToDraw", 1.5f);
    }

    public void ShowHowManyToDraw()
    {
        SetPopUpText(2);

        OpenPopup();

        // Moves the popup window aside so that it does not cover what the arrow points at. Later
        // steps set the same position again before they use the arrow or hand.
        popupWindow.transform.localPosition = new Vector3(-12.7f, -27.2f, -17.2f);

        popupArrow.transform.localPosition = new Vector3(13.5f, -91.6f, -48.5f);
        popupArrow.SetActive(true);

        stage = 5;
    }

    public void ShowWhereToDraw()
    {
        SetPopUpText(3);

        OpenPopup();

        popupWindow.transform.localPosition = new Vector3(-12.7f, -27.2f, -17.2f);

        // On the iPad camera setup the tap hand is raised by 11.6 and the button by 8 on y, so
        // both stay over the same spot on screen.
        popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0f), -17.679f);
        popupHandTap.SetActive(true);

        // The button's z value picks its target: 1.31 sits over the deck for drawing and 7.23 over
        // the end-turn spot, matching the stage 7 and stage 9 branches.
        button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8f : 0f), 1.31f);
        button.SetActive(true);

        stage = 7;
    }

    public void ShowEndTurnButton()
    {
        SetPopUpText(4);

        OpenPopup();

        popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0f), -17.442f);
        popupHandTap.SetActive(true);

        button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8f : 0f), 7.23f);
        button.SetActive(true);

        stage = 9;
    }

    public void EnemySayStrong()
    {
        StartCoroutine(ShowEnemyChat(0));

        // The second line starts 3.5 s later, which is just before the first bubble finishes
        // shrinking (about 3.8 s in ShowEnemyChat).
        Invoke("EnemySayCanDo", 3.5f);
    }

    public void EnemySayCanDo()
    {
        StartCoroutine(ShowEnemyChat(1));

        // The enemy's turn is passed back after 4 s, and the next player popup arrives 2.5 s after
        // that.
        GameController.instance.Invoke("NextTurn", 4f);

        Invoke("StartSecondTurn", 6.5f);
    }

    public void StartSecondTurn()
    {
        SetPopUpText(5);

        OpenPopup();

        popupWindow.transform.localPosition = new Vector3(-12.7f, -27.2f, -17.2f);


        popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0f), -17.679f);
        popupHandTap.SetActive(true);

        button.SetActive(true);
        button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8f : 0f), 1.31f);

        // At stage 12 the button click draws from the deck, and the drawn explosion then leads
        // into DidDrawExplosion.
        stage = 12;
    }

    public void DidDrawExplosion(Card playedCard)
    {
        if (!enabled) return;

        // Stage -1 has no branch in any handler, so clicks do nothing during the 2-second
        // animation below.
        stage = -1;

        // The drawn card animates at 0.5 s with 7f and the defuse card at 1.5 s with -7f, and the
        // explanation popup follows at 2 s.
        DelayedCall.call(0.5f, (var) => {
            playedCard.PlayCardAnimation(7f);
        }, null);

        for (int i = 0; i < GameController.instance.players[0].hand.cards.Count; i++)
        {
            // Takes the first defuse card that is not already marked isGonnaPlay, so a card that
            // is already being played is skipped.
            if (GameController.instance.players[0].hand.cards[i].type == CardType.DEFUSE
                && !GameController.instance.players[0].hand.cards[i].isGonnaPlay)
            {
                Card defuse = GameController.instance.players[0].hand.cards[i];

                DelayedCall.call(1.5f, (var) => {
                    defuse.PlayCardAnimation(-7f);
                }, null);

                break;
            }
        }

        DelayedCall.call(2f, (var) => {
            SetPopUpText(6);

            OpenPopup();

            popupArrow.transform.localPosition = new Vector3(14.9f, -91.6f, 18.2f);

            // The arrow is turned -90 degrees on y to point at the explosion.
            // ShowDefuseDescription turns it to +90 to point the other way.
            Quaternion quat = new Quaternion();
            quat.eulerAngles = new Vector3(0f, -90f, 0f);
            popupArrow.transform.localRotation = quat;

            popupArrow.SetActive(true);

            stage = 13;
        }, null);
    }

    public void ShowDefuseDescription()
    {
        SetPopUpText(7);

        OpenPopup();

        popupArrow.transform.localPosition = new Vector3(14.9f, -91.6f, -55f);

        Quaternion quat = new Quaternion();
        quat.eulerAngles = new Vector3(0f, 90f, 0f);
        popupArrow.transform.localRotation = quat;

        popupArrow.SetActive(true);

        stage = 15;
    }

    /// <summary>
    /// Takes both cards out of the player's hand, using the same isGonnaPlay filter as
    /// DidDrawExplosion. It then re-sorts the hand and shows the end-turn prompt 1 s later.
    /// </summary>
    public void ContinuePlayingExplosion()
    {
        // play the defuse card in hand
        for (int i = 0; i < GameController.instance.players[0].hand.cards.Count; i++)
        {
            if (GameController.instance.players[0].hand.cards[i].type == CardType.DEFUSE
                && !GameController.instance.players[0].hand.cards[i].isGonnaPlay)
            {
                Card defuse = GameController.instance.players[0].hand.cards[i];
                defuse.RemoveCard(null);

                break;
            }
        }

        for (int i = 0; i < GameController.instance.players[0].hand.cards.Count; i++)
        {
            if (GameController.instance.players[0].hand.cards[i].type == CardType.EXPLOSION
                && !GameController.instance.players[0].hand.cards[i].isGonnaPlay)
            {
                Card explosion = GameController.instance.players[0].hand.cards[i];
                // Called with 10, unlike the defuse card, which passes null.
                explosion.RemoveCard(10);

                break;
            }
        }
        popupArrow.SetActive(false);

        GameController.instance.players[0].SortHand(null);

        Invoke("ShowEndTurnButton2", 1f);
    }

    public void ShowEndTurnButton2()
    {
        SetPopUpText(8);

        OpenPopup();

        popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0f), -17.442f);
        popupHandTap.SetActive(true);

        button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8f : 0f), 7.23f);
        button.SetActive(true);

        stage = 17;
    }

    public void EnemyUseAttack()
    {
        // The enemy's attack is sent as a command string through the game's command entry point,
        // not by calling a card method directly.
        GameController.RecieveCommand("AttackPlayer:0", "456031669184949936");

        Invoke("EnemySayAttack", 2.5f);
    }

    /// <summary>
    /// Like EnemySayCanDo: the turn passes after 4 s and the player's third turn starts at 6.5 s.
    /// </summary>
    public void EnemySayAttack()
    {
        StartCoroutine(ShowEnemyChat(2));

        GameController.instance.Invoke("NextTurn", 4f);

        Invoke("StartThirdTurn", 6.5f);
    }

    public void StartThirdTurn()
    {
        SetPopUpText(9);

        OpenPopup();

        popupWindow.transform.localPosition = new Vector3(-12.7f, -27.2f, -17.2f);


        popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0f), -17.679f);
        popupHandTap.SetActive(true);

        button.SetActive(true);
        button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8f : 0f), 1.31f);

        stage = 19;
    }

    /// <summary>
    /// Called 0.1 s after the stage 19 deck click, once the drawn card is in the hand. Only the
    /// first FUTURE card found is used.
    /// </summary>
    public void DidDrawSeeTheFuture()
    {
        // move the card in hand to a position in the middle
        Card futureCard = null;
        for (int i = 0; i < GameController.instance.players[0].hand.cards.Count; i++)
        {
            if (GameController.instance.players[0].hand.cards[i].type == CardType.FUTURE)
            {
                futureCard = GameController.instance.players[0].hand.cards[i];
                break;
            }
        }

        // All hand cards are disabled while the card floats to world position (5, 60, 0) over 0.4
        // s, so none can be touched yet.
        GameController.instance.players[0].hand.EnableCards(false);

        iTween.MoveTo(futureCard.model,
        iTween.Hash("position", new Vector3(5f, 60f, 0f),
          "islocal", false,
          "time", 0.4f)
          );

        Invoke("ShowFutureInfo", 1f);
    }

    public void ShowFutureInfo()
    {
        SetPopUpText(10);

        OpenPopup();

        stage = 21;
    }

    /// <summary>
    /// The mask moves down so the hand can be reached, and all cards are disabled first. Then only
    /// the future card's collider is turned back on, making it the one card that can be clicked.
    /// </summary>
    public void TakeFutureInHand()
    {
        mask.transform.localPosition = new Vector3(0f, -36.2f, 0f);

        GameController.instance.players[0].hand.EnableCards(false);
        for (int i = 0; i < GameController.instance.players[0].hand.cards.Count; i++)
        {
            if (GameController.instance.players[0].hand.cards[i].type == CardType.FUTURE)
            {
                GameController.instance.players[0].hand.cards[i].model.GetComponent<Collider>().enabled = true;

                break;
            }
        }

        popupHand.transform.localPosition = new Vector3(-4.0123f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0f), -17.633f);
        popupHand.SetActive(true);
    }

    public void DidUseFuture()
    {
        if (!enabled) return;

        mask.transform.localPosition = new Vector3(0f, 20.5f, 0f);

        SetPopUpText(11);

        OpenPopup();

        popupHand.SetActive(false);

        // Stage 123 has no handler branch, so clicks are ignored for 3 s. After that, stage 124
        // lets a screen click hide the future card.
        stage = 123;

        DelayedCall.call(3f, (var) => {
            stage = 124;
        }, null);
    }

    /// <summary>
    /// Closes the popup and shows the Skip explanation a second later.
    /// </summary>
    public void ContinueAfterFuture()
    {
        ClosePopup();

        Invoke("ShowSkipUse", 1f);
    }

    public void ShowSkipUse()
    {
        SetPopUpText(12);

        OpenPopup();

        stage = 23;
    }

    /// <summary>
    /// Unlike TakeFutureInHand, this enables every card in the hand, with the pointing hand at a
    /// slightly different z.
    /// </summary>
    public void UseSkipNow()
    {
        mask.transform.localPosition = new Vector3(0f, -36.2f, 0f);

        GameController.instance.players[0].hand.EnableCards(true);

        popupHand.transform.localPosition = new Vector3(-4.0123f, -2.6067f + (GameController.iPadCameraSetUp ? 11.6f : 0f), -17.68f);
        popupHand.SetActive(true);
    }

    /// <summary>
    /// Restores the mask position, then shows the end-turn prompt after 2.5 s.
    /// </summary>
    public void DidUseSkip()
    {
        if (!enabled) return;

        mask.transform.localPosition = new Vector3(0f, 20.5f, 0f);

        Invoke("ShowEndTurnButton3", 2.5f);

        popupHand.SetActive(false);
    }

    public void ShowEndTurnButton3()
    {
        SetPopUpText(13);

        OpenPopup();

        popupHandTap.transform.localPosition = new Vector3(-4.276f, -2.607f + (GameController.iPadCameraSetUp ? 11.6f : 0f), -17.442f);
        popupHandTap.SetActive(true);

        button.transform.localPosition = new Vector3(1.56f, 27f + (GameController.iPadCameraSetUp ? 8f : 0f), 7.23f);
        button.SetActive(true);

        stage = 24;
    }

    /// <summary>
    /// The enemy draws, shows chat 4 and plays the drawn card 2 s later, and the mask is hidden for
    /// the rest of the game.
    /// </summary>
    public void DrawEnemyCardNow()
    {
        Card enemyDrawnCard = GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
        GameController.instance.players[1].SortHand(null);

        StartCoroutine(ShowEnemyChat(4));
        DelayedCall.call(2f, enemyDrawnCard.PlayCard, null);

        mask.SetActive(false);
    }

    #region Control the tutorial

    /// <summary>
    /// Each branch reacts to one stage reached by an end-turn click (10, 18 or 25) and moves the
    /// stage forward first, so a repeated call falls through and does nothing.
    /// </summary>
    public void TutorialEnemyTurn()
    {
        if (!enabled) return;

        if (stage == 10)
        {
            stage = 11;

            GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
            GameController.instance.players[1].SortHand(null);

            Invoke("EnemySayStrong", 1.5f);
        }
        else if (stage == 18)
        {
            // StartThirdTurn sets 19 again later, when the draw prompt appears.
            stage = 19;

            GameController.instance.deck.DrawCard(GameController.instance.players[1], true);
            GameController.instance.players[1].SortHand(null);

            Invoke("EnemyUseAttack", 2f);
        }
        else if (stage == 25)
        {
            stage = 26;

            StartCoroutine(ShowEnemyChat(3));

            Invoke("DrawEnemyCardNow", 3f);
        }
    }

    /// <summary>
    /// Handles the button placed over the deck or the end-turn spot. Draw stages (7, 12, 19)
    /// forward the click to the deck, and end-turn stages (9, 17, 24) call NextTurn.
    /// </summary>
    public void TutorialButtonClicked()
    {
        if (!enabled) return;

        if (stage == 7)
        {
            stage = 8;

            // did draw card

            button.SetActive(false);

            ClosePopup();

            popupHandTap.SetActive(false);

            GameController.instance.deck.OnMouseUpAsButton();

            Invoke("ShowEndTurnButton", 1.5f);
        }
        else if (stage == 9)
        {
            stage = 10;

            // end turn
            GameController.instance.NextTurn();

            button.SetActive(false);

            ClosePopup();

            popupArrow.SetActive(false);

            popupHandTap.SetActive(false);
        }
        else if (stage == 12)
        {
            // Stage -1 blocks further input until DidDrawExplosion sets 13.
            stage = -1;

            // did draw explosion

            button.SetActive(false);

            ClosePopup();

            popupArrow.SetActive(false);

            popupHandTap.SetActive(false);

            GameController.instance.deck.OnMouseUpAsButton();
        }
        else if (stage == 17)
        {
            stage = 18;

            // end turn
            GameController.instance.NextTurn();

            ClosePopup();

            button.SetActive(false);

            popupArrow.SetActive(false);

            popupHandTap.SetActive(false);
        }
        else if (stage == 19)
        {
            stage = 20;

            button.SetActive(false);

            ClosePopup();

            popupArrow.SetActive(false);

            popupHandTap.SetActive(false);

            GameController.instance.deck.OnMouseUpAsButton();

            // Follows the deck click by 0.1 s, so the drawn FUTURE card is already in the hand
            // when it is looked for.
            Invoke("DidDrawSeeTheFuture", 0.1f);
        }
        else if (stage == 24)
        {
            stage = 25;

            // end turn
            GameController.instance.NextTurn();

            ClosePopup();

            button.SetActive(false);

            popupArrow.SetActive(false);

            popupHandTap.SetActive(false);
        }
    }

    /// <summary>
    /// Handles taps while a popup is shown. Most branches close the popup and invoke the next step
    /// 0.8 s later, just after DisablePopup's 0.7 s, so the new popup opens once the old one is
    /// hidden.
    /// </summary>
    public void TutorialScreenClicked()
    {
        if (!enabled) return;

        if (stage == 1)
        {
            stage = 2;

            ClosePopup();

            Invoke("ShowBasicExplanation", 0.8f);
        }
        else if (stage == 3)
        {
            stage = 4;

            ClosePopup();

            Invoke("DoFirstDraw", 0.8f);
        }
        else if (stage == 5)
        {
            stage = 6;

            ClosePopup();

            popupArrow.SetActive(false);

            Invoke("ShowWhereToDraw", 0.8f);
        }
        else if (stage == 13)
        {
            stage = 14;

            ClosePopup();

            Invoke("ShowDefuseDescription", 0.8f);
        }
        else if (stage == 15)
        {
            stage = 16;

            ClosePopup();

            Invoke("ContinuePlayingExplosion", 0.8f);
        }
        else if (stage == 21)
        {
            stage = 22;

            ClosePopup();

            Invoke("TakeFutureInHand", 0.8f);

            GameController.instance.players[0].SortHand(null);
        }
        else if (stage == 23)
        {
            stage = 24;

            ClosePopup();

            // Called directly with no delay, because the next step waits for the player to use the
            // Skip card.
            UseSkipNow();
        }
        else if (stage == 124)
        {
            // Reached only after DidUseFuture's 3-second wait has set stage 124.
            stage = 125;

            GameController.instance.deck.HideFutureCard(null);

            Invoke("ContinueAfterFuture", 1f);
        }
    }

    #endregion

    #region Enemy Chats

    /// <summary>
    /// Pops a bubble up to 1.15 times its target scale, eases back to 0.85, settles at 1.0, holds,
    /// then shrinks. The total run is 0.25 + 0.15 + 3.15 + 0.25 = 3.8 s.
    /// </summary>
    public IEnumerator ShowEnemyChat(int which)
    {
        GameObject newPhrase = enemyChats[which];

        // detach
        newPhrase.transform.parent = null;
        // With no parent, localScale equals world scale, so the tweened sizes below do not depend
        // on where the bubble was placed in the scene.
        newPhrase.SetActive(true);

        if (chatAudios[which].clip != null)
        {
            SoundManager.PlaySound(chatAudios[which], 1f, 0f);
        }

        // Starts from zero scale so that the bubble grows into view.
        newPhrase.transform.localScale = new Vector3();
        iTween.ScaleTo(newPhrase, iTween.Hash("scale", chatBaloonScales[which] * 93f * 1.15f,
            "time", 0.25f, "easeType", "linear"));

        yield return new WaitForSeconds(0.25f);

        iTween.ScaleTo(newPhrase, iTween.Hash("scale", chatBaloonScales[which] * 93f * 0.85f,
            "time", 0.15f, "easeType", "linear"));

        yield return new WaitForSeconds(0.15f);

        iTween.ScaleTo(newPhrase, iTween.Hash("scale", chatBaloonScales[which] * 93f,
            "time", 0.15f, "easeType", "linear"));

        // Covers the 0.15 s settle tween plus 3 s of display.
        yield return new WaitForSeconds(3.15f);

        iTween.ScaleTo(newPhrase, iTween.Hash("scale", new Vector3(),
            "time", 0.25f, "easeType", "linear"));

        yield return new WaitForSeconds(0.25f);

        newPhrase.SetActive(false);
    }

    #endregion

    #region Popup animations

    /// <summary>
    /// Stops the narration, sets the Animator's "shown" flag to false, and deactivates the window
    /// 0.7 s later so the closing animation can play first.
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
        // Cancels a pending deactivation, so a popup reopened within 0.7 s of a close is not
        // hidden by the earlier close.
        CancelInvoke("DisablePopup");
        popupWindow.SetActive(true);
    }

    /// <summary>
    /// Called before OpenPopup in every step. A slot whose clip is null shows text only and leaves
    /// lastSound as it was.
    /// </summary>
    public void SetPopUpText(int which)
    {
        popupWindow.transform.FindChild("TutorialText").GetComponent<TextMesh>().text = tutorialTexts[which];
        if (tutorialAudios[which].clip != null)
        {
            lastSound = SoundManager.PlaySound(tutorialAudios[which], 1f, 0f);
        }
    }

    #endregion

}
