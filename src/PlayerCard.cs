/*
 * Holds one seat's state in a match and drives its card actions: the constructor places the player
 * relative to the local player, the targeting and duplicate methods turn a chosen card into a
 * local effect plus a command sent through GameController.SendCommand, and EndTurn draws until
 * cardDraws runs out. The fields activeCard, isTargeting and duplicateTargeting are shared between
 * the start, stop and finish steps, so a Start call has to come before the matching Finish or
 * Duplicate call. For bots, StartTurn launches the TurnAI coroutine, which plays cards with waits
 * sized by the delays its helpers return, then calls NextTurn. A death goes through Explode, which
 * later calls RemovePlayer to update the active count and end the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
	
public class PlayerCard {
    /// <summary>
    /// Number of cards drawn at the end of this player's turn; EndTurn resets it to 1 afterwards,
    /// an untrapped ATTACK raises the target's count and a trapped one raises the attacker's own.
    /// </summary>
    [HideInInspector] public int cardDraws = 1;
    public string avatarUrl;
    public string nextPeerId;
    public int pId;
    /// <summary>
    /// Seat index relative to the local player, set by SetLocalId; scene objects are found as
    /// "Player" + (localId + 1), so the local player (0) uses Player1.
    /// </summary>
    public int localId;
    public string name;
    public bool local;
    public Hand hand;
    public bool isBot;
    public bool isReady;
    public Material avatarMaterial;
    public bool OnTurn = false;
    public bool duplicateTargeting = false;
    public bool isTargeting = false;
    /// <summary>
    /// Card waiting for a target or a duplicate choice; set by StartTargeting or StartDuplicate,
    /// read when FinishTargeting or DuplicateClick runs, and cleared once the effect is applied.
    /// </summary>
    public Card activeCard;
    public bool shouldSkip;
    public bool shouldDestroy;
	public bool draggingCard = false;
	public Card draggedCard;
    public bool isDead = false;
    public bool hasLeft = false;
    /// <summary>
    /// Read by EndTurn's draw loop; while true, no further cards are drawn.
    /// </summary>
    public bool willExplode = false;

    /// <summary>
    /// Top-of-deck cards seen through UseSeeTheFuture during a bot turn; TurnAI starts each turn
    /// with a new empty list.
    /// </summary>
    List<Card> nextCards;

	public PlayerCard (int pId, string npId, string name, string avatarUrl, bool isBot){
        nextPeerId = npId;
		this.avatarUrl = avatarUrl;
		this.pId = pId;
		this.name = name;
		this.isBot = isBot;
		
		// SetLocalId reads pId, so it has to run after pId is assigned above.
		SetLocalId();
		
		isReady = false;
		// Only the player whose pId equals GameController's playerId is local.
		local = pId == GameController.instance.playerId;
		hand = new Hand(this);

        // For every seat but the local one (Player1), the seat plane's collider is switched on so
        // that plane can receive clicks.
        int n = localId + 1;
        if (n != 1)
        {
            GameObject.Find("Player" + n).transform.FindChild("Plane").GetComponent<Collider>().enabled = true;
        }

        isDead = false;
        OnTurn = false;
	}
	
	/// <summary>
	/// Turns pId into an offset from the local player, wrapping negatives. Example with 4 players
	/// and local playerId 3: pId 1 gives 1 - 3 = -2, plus 4 = 2, which the swap below turns into 1.
	/// With more than two players offsets 1 and 2 trade places, so the next player in pId order
	/// uses Player3 and the one after uses Player2; with two players the opponent is simply 1.
	/// </summary>
	public void SetLocalId(){
		localId = pId-GameController.instance.playerId;
		if( localId < 0 ){
			localId += GameController.instance.players.Length;
		}
		
		if( GameController.instance.players.Length > 2 ){
			if( localId == 1 ){
				localId = 2;
			} else if( localId == 2 ){
				localId = 1;
			}
		}
	}

    //start and stop duplicate
    public void StartDuplicate(Card card)
    {
        // Marks every card in hand as selected and duplicating, then takes the played card out of
        // that state and back to hand; its collider is turned off so it cannot be clicked while
        // another card is picked. DuplicateClick or StopDuplicate leaves this mode.
        duplicateTargeting = true;

        //highligt cards in hand
        for (int i = 0; i < hand.cards.Count; i++)
        {
            hand.cards[i].cardClick.isSelected = true;
            hand.cards[i].cardClick.isDuplicating = true;
        }

        //put back
        card.cardClick.isDuplicating = false;
        card.cardClick.BackToHand();

        activeCard = card;
        activeCard.model.GetComponent<Collider>().enabled = false;
    }

    public void StopDuplicate()
    {
        // Cancels duplicate mode; it needs activeCard still set by StartDuplicate, because that
        // card's collider is re-enabled before the reference is cleared.
        duplicateTargeting = false;

        activeCard.model.GetComponent<Collider>().enabled = true;
        activeCard = null;

        for (int i = 0; i < hand.cards.Count; i++)
        {
            hand.cards[i].cardClick.isDuplicating = false;
            hand.cards[i].cardClick.BackToHand();
        }
    }

    //When duplicate card is clicked
    public void DuplicateClick(Card clickedCard)
    {
        // Clicks while not in duplicate mode are ignored.
        if (duplicateTargeting)
        {
            DuplicateCard(activeCard, clickedCard);
        }
    }

    //Duplicate card
    public void DuplicateCard(Card dCard, Card tCard)
    {
        // dCard is the card being played and tCard the card chosen to copy. Every other hand card
        // goes back and loses its collider, the mode ends, and PlayDuplicateEffect runs 1.5
        // seconds later with both cards packed in a list in that order.
        for (int i = 0; i < hand.cards.Count; i++)
        {
            if (hand.cards[i] != dCard)
            {
                hand.cards[i].cardClick.isDuplicating = false;
                hand.cards[i].cardClick.BackToHand();
                hand.cards[i].model.GetComponent<Collider>().enabled = false;
            }
        }

        duplicateTargeting = false;
        activeCard = null;

        dCard.isPlayed = true;
        dCard.cardClick.isSelected = true;
        dCard.cardClick.isBeingDuplicated = true;

        //NEED TO WAIT SOME TIME FOR DUPLICATING THIS CARD
        List<object> infoDesription = new List<object>();
        infoDesription.Add(dCard);
        infoDesription.Add(tCard);
        DelayedCall.call(1.5f, PlayDuplicateEffect, infoDesription);

        // The command goes out at once with tCard's type as an int and its variation, before the
        // delayed effects run locally.
        GameController.SendCommand("DuplicateCard:" + ((int)tCard.type) + "," + tCard.variation);
    }

    /// <summary>
    /// Unpacks the list from DuplicateCard in the same order, builds a hidden, unclickable copy at
    /// the played card's position and rotation, starts both effects and logs the play, then hands
    /// both cards to CreateDuplicateCard 1.3 seconds later.
    /// </summary>
    void PlayDuplicateEffect(object info = null)
    {
        Card dCard = (info as List<object>)[0] as Card;
        Card tCard = (info as List<object>)[1] as Card;

        // The Card constructor is passed the type plus one; the clone branch in FinishTargeting
        // builds its copy with the same offset.
        Card dupCard = new Card((int)tCard.type + 1, tCard.variation);
        dupCard.model.GetComponent<Renderer>().enabled = false;
        dupCard.model.transform.position = dCard.model.transform.position;
        dupCard.model.transform.rotation = dCard.model.transform.rotation;
        dupCard.model.GetComponent<Collider>().enabled = false;
        dupCard.PlayDuplicateEffect();

        SoundManager.PlaySound(SoundManager.instance.duplicateEffect, 1f, 0);

        dCard.cardClick.isSelected = false;
        dCard.PlayDuplicateEffect();
        // A null target in the history entry marks a play that affects no other player.
        HistoryController.instance.AddEntry(this, dCard, null);

        List<object> dupInfoDesription = new List<object>();
        dupInfoDesription.Add(dCard);
        dupInfoDesription.Add(dupCard);

        //NEED TO WAIT SOME TIME FOR CREATING NEW CARD
        DelayedCall.call(1.3f, CreateDuplicateCard, dupInfoDesription);
    }

    /// <summary>
    /// Removes the played card, shows and enables the copy, attaches it to this hand, and two
    /// seconds later re-sorts, which for the local player also re-enables the hand.
    /// </summary>
    void CreateDuplicateCard(object info = null)
    {
        Card dCard = (info as List<object>)[0] as Card;
        Card dupCard = (info as List<object>)[1] as Card;

        //Dcard destroy
        dCard.RemoveCard(0);

        //new card
        dupCard.model.GetComponent<Renderer>().enabled = true;
        dupCard.model.GetComponent<Collider>().enabled = true;
        dupCard.cardClick.enabled = true;
        dupCard.hand = hand;
        hand.cards.Add(dupCard);

        //rearrange the hand cards
        DelayedCall.call(2.0f, SortHand);
    }

    //target clicked
    public void StartTargeting(Card card)
    {
        // Enters target selection for card: shows the glow and the target arrow and locks the
        // hand; FinishTargeting or StopTargeting leaves this state.
        isTargeting = true;
        card.cardClick.BackToHand();

        activeCard = card;

        //spawn bubble 
        GameController.instance.GlowPlayPrefab.SetActive(true);

        // play bubble
        GameObject.Find("TargetArrow").GetComponent<TargetArrow>().isShown = true;

        // Cleared here so StopTargeting can tell whether a target was chosen since this start and
        // decide whether to unlock the hand.
        PlayerTargeting.didTarget = false;

        //cant select other cards when target selecting
        hand.EnableCards(false);
    }

    /// <summary>
    /// Leaves target selection without applying the card. The hand is unlocked only if no target
    /// was picked; in the tutorial the hand is locked again and only the card expected at the
    /// current stage gets its collider back.
    /// </summary>
    public void StopTargeting(object dummy = null)
    {
        isTargeting = false;
        activeCard = null;

        GameObject.Find("TargetArrow").GetComponent<TargetArrow>().isShown = false;
        GameController.instance.GlowPlayPrefab.SetActive(false);

        // Unselect hand when player didn't target
        if (!PlayerTargeting.didTarget)
        {
            hand.EnableCards(true);
        }
        //Tutorial
        if (GameController.isTutorial)
        {
            hand.EnableCards(false);
			
			// The stage checks run in order, so a matching Stage2 stage takes precedence over the
			// Stage3 ones; at Stage3 stage 18 or later every card is enabled.
			if(TutorialStage2.instance.stage == 8){
				hand.cards[2].model.GetComponent<Collider>().enabled = true;
			}else if(TutorialStage2.instance.stage == 13){
				hand.cards[0].model.GetComponent<Collider>().enabled = true;
			}else if(TutorialStage2.instance.stage == 17){
				hand.cards[2].model.GetComponent<Collider>().enabled = true;
			} else if (TutorialStage3.instance.stage == 6) {
                hand.cards[3].model.GetComponent<Collider>().enabled = true;
            }else if(TutorialStage3.instance.stage >= 18){
				hand.EnableCards(true);
			}
        }
    }

    //target clicked
    public void FinishTargeting(object targetP)
    {
        // Applies activeCard to the chosen PlayerCard after hiding the arrow and glow. ATTACK,
        // BURN, RETURN_CARD and CLONE_CARD each look for the target's first unplayed TRAP, which
        // when found is played, logged and stops the effect; the command then carries -1 in place
        // of a card type. STEAL checks for a bomb card before its trap check. Nothing further
        // happens when no card is active.
        PlayerCard targetPlayer = targetP as PlayerCard;

        GameController.instance.GlowPlayPrefab.SetActive(false);
        GameObject.Find("TargetArrow").GetComponent<TargetArrow>().isShown = false;

        isTargeting = false;

        if (activeCard != null)
        {
            switch (activeCard.type)
            {
                case CardType.ATTACK:
                    // Sent before the trap check, so peers get the same attack command whether or
                    // not the target holds a trap.
                    GameController.SendCommand("AttackPlayer:" + targetPlayer.pId);
                    SoundManager.PlaySound(SoundManager.instance.attackEffect, 1, 0);

                    bool attackTargetTrap = false;
                    int attackTargetTrapCardNum = -1;

                    // Only the first TRAP with isPlayed false counts; traps already played are
                    // passed over.
                    for (int i = 0; i < targetPlayer.hand.cards.Count; i++)
                    {
                        if (targetPlayer.hand.cards[i].type == CardType.TRAP)
                        {
                            //VERY IMPORTANT for tutorial
                            if (targetPlayer.hand.cards[i].isPlayed == false)
                            {
                                attackTargetTrap = true;
                                targetPlayer.hand.cards[i].PlayCard();
                                attackTargetTrapCardNum = i;
                                break;
                            }
                        }
                    }

                    HistoryController.instance.AddEntry(this, activeCard, targetPlayer, attackTargetTrap);
                    if (attackTargetTrap)
                    {
                        SoundManager.PlaySound(SoundManager.instance.trapEffect, 1, 0);
                        HistoryController.instance.AddEntry(targetPlayer, targetPlayer.hand.cards[attackTargetTrapCardNum], this);
                        // A trap turns the attack back on the attacker: its own cardDraws rises,
                        // e.g. from 1 to 2, and the draw label and animator show the new count.
                        cardDraws++;

                        GameController.instance.deck.cardsToDrawLabel.text = cardDraws.ToString();
                        GameObject.Find("DrawCards_InfoPlate").GetComponent<Animator>().SetInteger("draws", cardDraws);

                        int t = localId + 1;
                        GameObject obj = GameObject.Instantiate(GameController.instance.AttackCardEffect);
                        obj.transform.position = new Vector3(GameObject.Find("Player" + t).transform.FindChild("Plane").transform.position.x / 5, 63, GameObject.Find("Player" + t).transform.FindChild("Plane").transform.position.z / 5);
                    }
                    else
                    {
                        // Without a trap the target draws one more card when its turn ends.
                        targetPlayer.cardDraws++;

                        int t = targetPlayer.localId + 1;
                        GameObject obj = GameObject.Instantiate(GameController.instance.AttackCardEffect);
                        obj.transform.position = new Vector3(GameObject.Find("Player" + t).transform.FindChild("Plane").transform.position.x / 2, 63, GameObject.Find("Player" + t).transform.FindChild("Plane").transform.position.z / 2);
                    }

                    if (GameController.isTutorial)
                    {
                        TutorialStage1.instance.SendMessage("DidUseAttack");
                    }

                    activeCard.PlayCard();
                    activeCard = null;
                    break;

                case CardType.BURN:
                    // With an empty target hand nothing is burned and activeCard stays set, so the
                    // burn card is not played; only a local player outside the tutorial gets the
                    // hand unlocked.
                    if (targetPlayer.hand.cards.Count > 0)
                    {
                        bool burnTargetTrap = false;
                        int burnTargetTrapCardNum = -1;

                        for (int i = 0; i < targetPlayer.hand.cards.Count; i++)
                        {
                            if (targetPlayer.hand.cards[i].type == CardType.TRAP)
                            {
                                //VERY IMPORTANT for tutorial
                                if (targetPlayer.hand.cards[i].isPlayed == false)
                                {
                                    burnTargetTrap = true;
                                    targetPlayer.hand.cards[i].PlayCard();
                                    burnTargetTrapCardNum = i;
                                    break;
                                }
                            }
                        }

                        HistoryController.instance.AddEntry(this, activeCard, targetPlayer, burnTargetTrap);

                        if (burnTargetTrap)
                        {
                            HistoryController.instance.AddEntry(targetPlayer, targetPlayer.hand.cards[burnTargetTrapCardNum], this);
                        }

                        activeCard.PlayCard();
                        activeCard = null;

                        if (burnTargetTrap)
                        {
                            SoundManager.PlaySound(SoundManager.instance.trapEffect, 1, 0);
                            GameController.SendCommand("BurnPlayer:" + targetPlayer.pId + ",-1");
                        }
                        else
                        {
                            System.Random r = new System.Random();
                            // Next(Count) returns an index from 0 to Count - 1, e.g. 0 to 3 for a
                            // four-card hand.
                            int index = r.Next(targetPlayer.hand.cards.Count);

                            Card tc = targetPlayer.hand.cards[index];
                            // The command carries the target's pId and the burned card's type as
                            // an int.
                            GameController.SendCommand("BurnPlayer:" + targetPlayer.pId + "," + ((int)tc.type));
                            tc.BurnCard();
                        }
                    }
                    else
                    {
                        //enable dragging if only target player has no cards to give
                        if (local && GameController.isTutorial == false)
                        {
                            hand.EnableCards(true);
                        }
                    }
                    break;

                case CardType.STEAL:
                    if (targetPlayer.hand.cards.Count > 0)
                    {
                        // isGonnaPlay marks the steal card as pending, which UseOffense checks so
                        // it does not schedule the same card again.
                        activeCard.isGonnaPlay = true;


                        // An unplayed BOMB_CARD in the target's hand is taken before any trap
                        // check, so a trap cannot block this case.
                        bool stealBombCard = false;
                        int stealBombCardIndex = -1;
                        for (int i = 0; i < targetPlayer.hand.cards.Count; i++)
                        {
                            if (targetPlayer.hand.cards[i].type == CardType.BOMB_CARD)
                            {
                                //VERY IMPORTANT for tutorial
                                if (targetPlayer.hand.cards[i].isPlayed == false)
                                {
                                    stealBombCard = true;
                                    stealBombCardIndex = i;
                                    break;
                                }
                            }
                        }
                        if (stealBombCard)
                        {
                            Card tc = targetPlayer.hand.cards[stealBombCardIndex];
                            //remove bomb from target
                            targetPlayer.hand.cards.Remove(tc);
                            targetPlayer.SortHand();

                            tc.cardClick.enabled = true;
                            tc.hand = hand;

                            hand.cards.Add(tc);
                            SortHand();
                            hand.EnableCards(false);
                            GameController.SendCommand("StealPlayer:" + targetPlayer.pId + "," + ((int)tc.type));

                            // The stolen bomb is played from this hand half a second later, and
                            // the deck's collider is switched off.
                            DelayedCall.call(0.5f, tc.PlayCard);
                            GameObject.Find("Deck").GetComponent<Collider>().enabled = false;
                            //history
                            HistoryController.instance.AddEntry(this, activeCard, targetPlayer);

                            SoundManager.PlaySound(SoundManager.instance.stealEffect, 1, 0);
                        }
                        else
                        {

                            bool stealTargetTrap = false;
                            int stealTargetTrapCardNum = -1;

                            for (int i = 0; i < targetPlayer.hand.cards.Count; i++)
                            {
                                if (targetPlayer.hand.cards[i].type == CardType.TRAP)
                                {
                                    //VERY IMPORTANT for tutorial
                                    if (targetPlayer.hand.cards[i].isPlayed == false)
                                    {
                                        stealTargetTrap = true;
                                        targetPlayer.hand.cards[i].PlayCard();
                                        stealTargetTrapCardNum = i;
                                        break;
                                    }
                                }
                            }

                            HistoryController.instance.AddEntry(this, activeCard, targetPlayer, stealTargetTrap);

                            if (stealTargetTrap)
                            {
                                HistoryController.instance.AddEntry(targetPlayer, targetPlayer.hand.cards[stealTargetTrapCardNum], this);
                            }

                            if (stealTargetTrap)
                            {
                                SoundManager.PlaySound(SoundManager.instance.trapEffect, 1, 0);
                                GameController.SendCommand("StealPlayer:" + targetPlayer.pId + ",-1");
                            }
                            else
                            {
                                // Card choice: outside the tutorial a random index; in the
                                // tutorial index 2 at Stage3 stage 6, otherwise the first
                                // COIN_CARD, or 0 when the target holds none.
                                int index = 0;
                                if (GameController.isTutorial)
                                {
                                    TutorialStage1.instance.SendMessage("DidUseSteal");

                                    if (TutorialStage3.instance.stage == 6)
                                    {
                                        index = 2;
                                    }
                                    else
                                    {
                                        for (int i = 0; i < targetPlayer.hand.cards.Count; i++)
                                        {
                                            if (targetPlayer.hand.cards[i].type == CardType.COIN_CARD)
                                            {
                                                index = i;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    System.Random r = new System.Random();
                                    index = r.Next(targetPlayer.hand.cards.Count);
                                }

                                Card tc = targetPlayer.hand.cards[index];
                                targetPlayer.hand.cards.Remove(tc);
                                targetPlayer.SortHand();

                                tc.cardClick.enabled = true;
                                tc.hand = hand;

                                hand.cards.Add(tc);
                                SortHand();
                                hand.EnableCards(false);
                                GameController.SendCommand("StealPlayer:" + targetPlayer.pId + "," + ((int)tc.type));

                                SoundManager.PlaySound(SoundManager.instance.stealEffect, 1, 0);
                            }
                        }

                        // The steal card is played only after the taken card has been moved, in
                        // every branch that reached here.
                        activeCard.PlayCard(1);
                        activeCard = null;
                    }
                    else
                    {
                        //enable dragging if only target player has no cards to give
                        if (local && GameController.isTutorial == false)
                        {
                            hand.EnableCards(true);
                        }
                    }
                    break;

                case CardType.RETURN_CARD:
                    if (targetPlayer.hand.cards.Count > 0)
                    {
                        bool returnTargetTrap = false;
                        int returnTargetTrapCardNum = -1;

                        for (int i = 0; i < targetPlayer.hand.cards.Count; i++)
                        {
                            if (targetPlayer.hand.cards[i].type == CardType.TRAP)
                            {
                                //VERY IMPORTANT for tutorial
                                if (targetPlayer.hand.cards[i].isPlayed == false)
                                {
                                    returnTargetTrap = true;
                                    targetPlayer.hand.cards[i].PlayCard();
                                    returnTargetTrapCardNum = i;
                                    break;
                                }
                            }
                        }

                        HistoryController.instance.AddEntry(this, activeCard, targetPlayer, returnTargetTrap);

                        if (returnTargetTrap)
                        {
                            HistoryController.instance.AddEntry(targetPlayer, targetPlayer.hand.cards[returnTargetTrapCardNum], this);
                        }

                        if (returnTargetTrap)
                        {
                            SoundManager.PlaySound(SoundManager.instance.trapEffect, 1, 0);
                            GameController.SendCommand("ReturnPlayer:" + targetPlayer.pId + ",-1");
                        }
                        else
                        {
                            SoundManager.PlaySound(SoundManager.instance.returnEffect, 1, 0);
                            // Outside the tutorial a random card; in the tutorial index stays 0 at
                            // every stage, including stage 17.
                            int index = 0;
                            if (GameController.isTutorial == false)
                            {
                                System.Random r = new System.Random();
                                index = r.Next(targetPlayer.hand.cards.Count);
                            }
                            else
                            {
                                //if is tutorial second game
                                if (TutorialStage2.instance.stage == 17)
                                {
                                    index = 0;
                                }
                            }

                            // The card is taken out of the target's list, detached, animated back
                            // to the deck, reported with its type, and only then removed.
                            Card tc = targetPlayer.hand.cards[index];
                            targetPlayer.hand.cards.Remove(tc);
                            targetPlayer.SortHand();
                            //**for animating originalCard dissolve to deck (needed when server communication)
                            tc.hand = null;
                            GameController.instance.deck.ReturnExplosion(tc);
                            hand.EnableCards(false);
                            GameController.SendCommand("ReturnPlayer:" + targetPlayer.pId + "," + ((int)tc.type));
                            tc.RemoveCard(0);
                        }

                        if (GameController.isTutorial)
                        {
                            TutorialStage1.instance.SendMessage("DidUseReturn");
                        }

                        activeCard.PlayCard();
                        activeCard = null;
                    }
                    else
                    {
                        //enable dragging if only target player has no cards to give
                        if (local && GameController.isTutorial == false)
                        {
                            hand.EnableCards(true);
                        }
                    }
                    break;

                case CardType.CLONE_CARD:
                    if (targetPlayer.hand.cards.Count > 0)
                    {
                        activeCard.isGonnaPlay = true;

                        bool cloneTargetTrap = false;
                        int cloneTargetTrapCardNum = -1;

                        for (int i = 0; i < targetPlayer.hand.cards.Count; i++)
                        {
                            if (targetPlayer.hand.cards[i].type == CardType.TRAP)
                            {
                                //VERY IMPORTANT for tutorial
                                if (targetPlayer.hand.cards[i].isPlayed == false)
                                {
                                    cloneTargetTrap = true;
                                    targetPlayer.hand.cards[i].PlayCard();
                                    cloneTargetTrapCardNum = i;
                                    break;
                                }
                            }
                        }

                        HistoryController.instance.AddEntry(this, activeCard, targetPlayer, cloneTargetTrap);

                        if (cloneTargetTrap)
                        {
                            HistoryController.instance.AddEntry(targetPlayer, targetPlayer.hand.cards[cloneTargetTrapCardNum], this);
                        }

                        if (cloneTargetTrap)
                        {
                            SoundManager.PlaySound(SoundManager.instance.trapEffect, 1, 0);
                            GameController.SendCommand("ClonePlayer:" + targetPlayer.pId + ",-1");
                        }
                        else
                        {
                            SoundManager.PlaySound(SoundManager.instance.copyEffect, 1, 0);
                            // In the tutorial only TutorialStage 2 at stage 8 picks index 1 and
                            // notifies the tutorial; every other tutorial case copies index 0.
                            int index = 0;
                            if (GameController.isTutorial == false)
                            {
                                System.Random r = new System.Random();
                                index = r.Next(targetPlayer.hand.cards.Count);
                            }
                            else
                            {
                                //if is tutorial
                                if (TutorialMenuController.curStage == 2 && TutorialStage2.instance.stage == 8)
                                {
                                    index = 1;
                                    TutorialStage2.instance.SendMessage("DidUseCopy");
                                }
                            }

                            Card tc = targetPlayer.hand.cards[index];

                            // The copy is built new from the target card's type and variation,
                            // starts at this player's own seat plane with the target card's scale
                            // and joins this hand; the target keeps its card.
                            int t = hand.player.localId + 1;
                            Transform originalPosition = GameObject.Find("Player" + t).transform.FindChild("Plane").transform;
                            Card cardClone = new Card((int)tc.type + 1, tc.variation);
                            cardClone.model.transform.position = originalPosition.position;
                            cardClone.model.transform.rotation = originalPosition.rotation;
                            cardClone.model.transform.localScale = tc.model.transform.localScale;
                            cardClone.cardClick.enabled = true;
                            cardClone.hand = hand;

                            hand.cards.Add(cardClone);
                            SortHand();
                            hand.EnableCards(false);
                            GameController.SendCommand("ClonePlayer:" + targetPlayer.pId + "," + ((int)tc.type));
                        }
                        activeCard.PlayCard();
                        activeCard = null;
                    }
                    else
                    {
                        //enable dragging if only target player has no cards to give
                        if (local && GameController.isTutorial == false)
                        {
                            hand.EnableCards(true);
                        }
                    }
                    break;
            }
        } 
    }

    //handle if player is dead:
    public void RemovePlayer(object reason = null)
    {
        // Runs once per player; a second call returns at once. The hand, seat collider and avatar
        // go first, then reason selects the case: null for an explosion death, "left" for leaving
        // and "quit" for quitting.
        if (isDead) return;
        isDead = true;

        if (hand != null) { hand.RemoveHand(); hand = null; }

        int t = localId + 1;
        ///Disable collider for other directions
        if(GameObject.Find("Player" + t) != null)
            GameObject.Find("Player" + t).transform.FindChild("Plane").GetComponent<Collider>().enabled = false;

        //Disable avatar
        GameController.instance.playerAvatars[localId].SetActive(false);

        //when dying into explosion
        if (reason == null)
        {
            // When one active player remains the game ends, shown as won if the local player is
            // alive; otherwise the turn moves on only when the dead player is local and on turn.
            GameController.instance.activePlayers--;
            if (GameController.instance.activePlayers == 1 )
            {
                GameController.instance.FinishGame();

                if (!GameController.instance.players[GameController.instance.playerId].isDead)
                {
                    GameController.instance.ShowGameWon();
                }
                else
                {
                    GameController.instance.ShowGameOver();
                }
            }
            else if (local && OnTurn)
            {
                GameController.instance.NextTurn();
            }
        }
        //when leaving the match
        else if (reason == "left")
        {
            GameController.instance.activePlayers--;

            // A local player who leaves while more than one player is still active sees the game
            // over screen; the count check below can still finish the game afterwards.
            if (local && GameController.instance.activePlayers > 1 )
            {
                GameController.instance.ShowGameOver();
            }

            if (GameController.instance.activePlayers == 1)
            {
                GameController.instance.FinishGame();

                if (!GameController.instance.players[GameController.instance.playerId].isDead)
                {
                    GameController.instance.ShowGameWon();
                }
                else
                {
                    GameController.instance.ShowGameOver();
                }
            }
            else if (OnTurn)
            {
                GameController.instance.NextTurn();
            }
        }

        //quitting the match
        else if (reason == "quit")
        {
            // Quitting finishes the game and shows game over on this client in every case, after
            // passing the turn and sending PlayerQuit when the quitting player is local.
            GameController.instance.activePlayers--;
            //next player if it is quiting player's turn
            if (local && OnTurn)
            {
                GameController.instance.NextTurn();
            }

            if (local)
            {
                GameController.SendCommand("PlayerQuit");
            }

            GameController.instance.FinishGame();
            GameController.instance.ShowGameOver();
        }
    }

    //Handle player's death
    public void Explode(object info = null)
    {
        //Hide avatar
        GameController.instance.playerAvatars[localId].SetActive(false);

        //Explode effect
        GameObject exp = GameObject.Instantiate(GameController.instance.AvatarBlow, GameController.instance.playerAvatars[localId].transform.position, GameController.instance.playerAvatars[localId].transform.rotation);
        GameObject.Destroy(exp, 5);
        SoundManager.PlaySound(SoundManager.instance.explosionEffect, 1, 0);
        if (GameController.instance.playerAvatars[localId].name == "Avatar_2")
        {
            // The effect's label is turned 180 degrees about y only for the avatar object named
            // Avatar_2.
            exp.transform.FindChild("AvatarBoomLable").transform.Rotate(0, 180, 0);
        }

        if (hand != null) { hand.RemoveHand(); hand = null; }
        HistoryController.instance.AddEntry(this, null, null);

        DelayedCall.call(2.3f, RemovePlayer);
    }

    /// <summary>
    /// The object parameter lets it be passed straight to DelayedCall.call, as CreateDuplicateCard
    /// does; every sort also re-enables a local player's hand, and a null hand makes it do nothing.
    /// </summary>
    public void SortHand(object dummy = null)
    {
        if (hand != null)
        {
            hand.SortHand();

            if (local)
            {
                hand.EnableCards(true);
            }
        }
    }

    public void StartTurn()
    {
        // Dead players and finished games get no turn. The local player's hand is activated; in
        // the tutorial any other player's turn goes to the tutorial script, and only outside the
        // tutorial does a bot run TurnAI as a coroutine on GameController.
        if (isDead || GameController.instance.gameOver) return;

        OnTurn = true;
        SortHand();

        if (local && hand != null)
        {
            hand.ActivateHand();
        }
		//AI
		else if (GameController.isTutorial) { TutorialStage1.instance.SendMessage("TutorialEnemyTurn"); }
        else if (!local && isBot)
        {
            Debug.Log("Start AI turn");
            GameController.instance.StartCoroutine(TurnAI());
        }
    }

    /// <summary>
    /// Plays one bot turn. Each Use helper returns how long its card takes, and the coroutine waits
    /// that long so actions don't overlap; isDead and gameOver are checked again after waits
    /// because the bot may have exploded or the game ended meanwhile.
    /// </summary>
    public IEnumerator TurnAI()
    {
        Debug.Log("AI TURN");

        nextCards = new List<Card>();

        yield return new WaitForSeconds(2);

        if (isDead || GameController.instance.gameOver) yield break;

        //Draw a card if more than half
        if ((float)GameController.instance.deck.cards.Count / GameController.instance.deck.sizeOfDeck > 0.5)
        {
            Card drawnCard = GameController.instance.deck.DrawCard(this);

            // A drawn EXPLOSION is played at once and given a longer wait than a normal draw.
            if (drawnCard.type == CardType.EXPLOSION)
            {
                drawnCard.PlayCard();
                yield return new WaitForSeconds(3.5f);
            }
            else
            {
                yield return new WaitForSeconds(1);
            }

            if (isDead || GameController.instance.gameOver) yield break;

            // Next(0, 100) returns 0 to 99, so "<= 50" holds for 51 of 100 rolls; the thresholds
            // 70 and 20 below give 71 and 21, and the skip roll only happens while draws remain.
            int random = new System.Random().Next(0, 100);
            if (random <= 50)
            {
                yield return new WaitForSeconds(UseOffense());
            }

            random = new System.Random().Next(0, 100);
            if (random <= 70)
            {
                yield return new WaitForSeconds(UseShuffle());
            }

            random = new System.Random().Next(0, 100);
            if (random <= 20)
            {
                yield return new WaitForSeconds(UseSeeTheFuture());
            }

            if (cardDraws > 0)
            {
                random = new System.Random().Next(0, 100);
                if (random <= 40)
                {
                    yield return new WaitForSeconds(UseSkip());
                }
            }

            if (isDead || GameController.instance.gameOver) yield break;

            GameController.instance.NextTurn();
        }
        else
        {

            // Low deck: offensive cards go first, then a future card fills nextCards, which the
            // choices below read.
            yield return new WaitForSeconds(UseOffense());
            if (isDead || GameController.instance.gameOver) yield break;
            yield return new WaitForSeconds(UseSeeTheFuture());
            if (isDead || GameController.instance.gameOver) yield break;

            // UseSeeTheFuture adds up to three cards at once, as many as the deck holds.
            if (nextCards.Count > 0)
            {
                // A known explosion on top is skipped, with a shuffle only when no skip card was
                // played (delay 0). An explosion second or third is shuffled away only if the bot
                // would draw that deep, e.g. cardDraws 2 reaches the second card.
                if (nextCards[0].type == CardType.EXPLOSION)
                {
                    float skipDelay = UseSkip();
                    yield return new WaitForSeconds(skipDelay);
                    if (skipDelay == 0)
                    {
                        yield return new WaitForSeconds(UseShuffle());
                    }

                }
                else if (nextCards.Count > 1 && nextCards[1].type == CardType.EXPLOSION && cardDraws > 1)
                {
                    yield return new WaitForSeconds(UseShuffle());
                }
                else if (nextCards.Count > 2 && nextCards[2].type == CardType.EXPLOSION && cardDraws > 2)
                {
                    yield return new WaitForSeconds(UseShuffle());
                }
            }
            else
            {
                int random = new System.Random().Next(0, 100);
                float shuffleUse = 0;
                if (random <= 70)
                {
                    shuffleUse = UseShuffle();
                    yield return new WaitForSeconds(shuffleUse);
                }

                if (shuffleUse == 0)
                {
                    random = new System.Random().Next(0, 100);
                    // The skip chance grows as the deck shrinks: the threshold is (13 - count) *
                    // 10, so 8 cards give 50 (51 of 100 rolls), 4 give 90, 3 or fewer always hit,
                    // 13 hits only a roll of 0 and more than 13 never does.
                    if (random <= (13 - GameController.instance.deck.cards.Count) * 10)
                    {
                        yield return new WaitForSeconds(UseSkip());
                    }
                }
            }

            if (isDead || GameController.instance.gameOver) yield break;
            // The bot only draws here if it still owes draws.
            if (cardDraws > 0)
            {
                Card drawnCard = GameController.instance.deck.DrawCard(this);

                if (drawnCard.type == CardType.EXPLOSION)
                {
                    drawnCard.PlayCard();
                    yield return new WaitForSeconds(3.5f);
                }
                else
                {
                    yield return new WaitForSeconds(1);
                }

                if (isDead || GameController.instance.gameOver) yield break;
            }


            yield return new WaitForSeconds(UseOffense());
            if (isDead || GameController.instance.gameOver) yield break;


            // A final skip is tried when the known top card is an explosion, or when nothing was
            // looked at this turn.
            if (cardDraws > 0)
            {
                if (nextCards.Count > 0)
                {
                    if (nextCards[0].type == CardType.EXPLOSION)
                    {
                        yield return new WaitForSeconds(UseSkip());
                    }
                }
                else
                {
                    yield return new WaitForSeconds(UseSkip());
                }
            }

            if (isDead || GameController.instance.gameOver) yield break;
            yield return new WaitForSeconds(UseOffense());
            GameController.instance.NextTurn();
        }
        yield break;
    }

    /// <summary>
    /// Plays the first SKIP in hand and returns 2.5 seconds, or 0 with no skip card or no hand;
    /// TurnAI treats 0 as "no skip" and may shuffle instead.
    /// </summary>
    private float UseSkip()
    {
        if (hand == null) return 0;


        for (int i = 0; i < hand.cards.Count; i++)
        {
            Card card = hand.cards[i];

            if (card.type == CardType.SKIP)
            {
                card.PlayCard();
                return 2.5f;
            }
        }

        return 0;
    }

    /// <summary>
    /// Plays the first FUTURE card and returns 7.5 seconds, or 0 when none is held; the copied
    /// cards let TurnAI plan, e.g. a two-card deck yields two entries.
    /// </summary>
    private float UseSeeTheFuture()
    {
        if (hand == null) return 0;

        for (int i = 0; i < hand.cards.Count; i++)
        {
            Card card = hand.cards[i];

            if (card.type == CardType.FUTURE)
            {
                card.PlayCard();
                // Reads up to three cards from the top of the deck.
                nextCards.AddRange(GameController.instance.deck.cards.GetRange(0, System.Math.Min(3, GameController.instance.deck.cards.Count)));
                return 7.5f;
            }
        }

        return 0;
    }

    /// <summary>
    /// Plays the first SHUFFLE in hand and returns 3.5 seconds, or 0 when there is none.
    /// </summary>
    private float UseShuffle()
    {
        if (hand == null) return 0;

        for (int i = 0; i < hand.cards.Count; i++)
        {
            Card card = hand.cards[i];

            if (card.type == CardType.SHUFFLE)
            {
                card.PlayCard();
                return 3.5f;
            }
        }

        return 0;
    }

    //return total delay
    private float UseOffense()
    {
        // Schedules every offensive card in hand that is neither played nor pending, 2 seconds
        // apart, and returns the summed delay: three such cards fire at 0, 2 and 4 seconds and
        // return 6.
        if (hand == null) return 0;

        float totalDelay = 0;
        try
        {
            for (int i = 0; i < hand.cards.Count; i++)
            {
                Card card = hand.cards[i];

                if (card.isPlayed || card.isGonnaPlay) continue;

                bool playCard = false;
                int targetPlayerId = -1;
                // Since the minimum starts at 10, an ATTACK only targets a living opponent holding
                // fewer than 10 cards; since the maximum starts at 0, the other types need a
                // target with at least one card. On a tie the earlier player in the array is kept.
                int minHandValue = 10;
                int maxHandValue = 0;

                //apply on others with least cards
                if (card.type == CardType.ATTACK)
                {
                    playCard = true;

                    for (int j = 0; j < GameController.instance.players.Length; j++)
                    {
                        if (GameController.instance.players[j] == this || GameController.instance.players[j].isDead || GameController.instance.players[j].hand == null) continue;

                        if (GameController.instance.players[j].hand.cards.Count < minHandValue)
                        {
                            targetPlayerId = j;
                            minHandValue = GameController.instance.players[j].hand.cards.Count;
                        }
                    }

                    // With no eligible opponent the card stays in hand.
                    if (targetPlayerId == -1)
                    {
                        playCard = false;
                    }
                }
                //apply on others with most cards
                else if (card.type == CardType.CLONE_CARD || card.type == CardType.RETURN_CARD || card.type == CardType.STEAL || card.type == CardType.BURN)
                {
                    playCard = true;

                    for (int j = 0; j < GameController.instance.players.Length; j++)
                    {
                        if (GameController.instance.players[j] == this || GameController.instance.players[j].isDead || GameController.instance.players[j].hand == null) continue;

                        if (GameController.instance.players[j].hand.cards.Count > maxHandValue)
                        {
                            targetPlayerId = j;
                            maxHandValue = GameController.instance.players[j].hand.cards.Count;
                        }
                    }

                    if (targetPlayerId == -1)
                    {
                        playCard = false;
                    }
                }

                if (playCard)
                {
                    // FinishTargeting reads activeCard when the delayed call fires, so each call
                    // sets its own card then.
                    DelayedCall.call(totalDelay, target => { activeCard = card; FinishTargeting(target); }, GameController.instance.players[targetPlayerId]);
                    totalDelay += 2f;
                }
            }
        }
        catch (UnityException e)
        {
            Debug.Log(e.ToString());
        }

        return totalDelay;
    }

    /// <summary>
    /// Ends the turn and returns how long the caller should wait for draw effects. Targeting and
    /// duplicate modes are cancelled before drawing, so activeCard is cleared first; doDrawCards
    /// false or a dead player skips drawing.
    /// </summary>
    public float EndTurn(bool doDrawCards = true)
    {
        float delay = 0;

        OnTurn = false;


        if (local && hand != null)
        {
            hand.DeactivateHand();
        }

        if (isTargeting)
            StopTargeting();

        if (duplicateTargeting)
            StopDuplicate();
        // Each drawn EXPLOSION is played on a staggered timer at 1.2, 4.2, 7.2 seconds and so on,
        // while the returned delay becomes 1.5 plus 3 per explosion, e.g. 4.5 for one and 7.5 for
        // two.
        int explosions = 0;
        if (!isDead && doDrawCards)
        {
            if (hand != null)
            {
                // A player marked to explode draws nothing more; the pending explosion plays on.
                while (cardDraws > 0 && !willExplode)
                {

                    Card drawnCard = GameController.instance.deck.DrawCard(this);

                    if (drawnCard != null)
                    {
                        if (drawnCard.type == CardType.EXPLOSION)
                        {
                            if (delay == 0)
                            {
                                delay = 1.5f;
                            }

                            DelayedCall.call(1.2f + (explosions++) * 3, drawnCard.PlayCard);
                            delay += 3;

                            // Drawing continues after an explosion only while the hand holds a
                            // DEFUSE not already pending; otherwise cardDraws drops to 0 and the
                            // loop ends.
                            bool defuseUsed = false;
                            for (int i = 0; i < hand.cards.Count; i++)
                            {
                                Card card = hand.cards[i];
                                if (card.type == CardType.DEFUSE && !card.isGonnaPlay)
                                {
                                    defuseUsed = true;
                                }
                            }
                            if (!defuseUsed)
                                cardDraws = 0;

                        }
                    }
                }

                SortHand();
                // If the hand is gone once drawing is over, 2.5 seconds are added to the returned
                // delay.
                if (hand == null) { delay += 2.5f; }
                // Back to one draw for the next turn, whatever attacks had added.
                cardDraws = 1;
            }
        }

        return delay;
    }
}
