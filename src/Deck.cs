/*
 * Builds, holds and deals the shared draw pile as a list of Card objects, with index 0 as the top
 * card. Setup fills the static prefab table. CreateDeck then fills cards either from a randomly
 * picked count table or from a fixed tutorial order, shuffling and keeping explosions out of the
 * opening positions. Clicking the deck, DrawCard and PlayDrawCard take cards from the top into a
 * Hand, while ReturnExplosion, PlayShuffleCard and PlayFutureCard reorder or preview the pile. The
 * deck collider and the EndTurnLable collider are switched off during these actions and switched
 * back on by EnableCollider.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Deck : MonoBehaviour {

    public GameObject clickBlocker, CardsSplashEffect;

    /// <summary>
    /// Preview slots used by PlayFutureCard, indexed 0 to 2, so three entries are needed whenever
    /// the pile holds three or more cards.
    /// </summary>
    public Transform[] futureCardsPos;
    /// <summary>
    /// cardsLeftLabel shows the pile size through RefreshCounter; cardsToDrawLabel shows the
    /// drawing player's remaining draws after each counted draw.
    /// </summary>
    public TextMesh cardsLeftLabel, cardsToDrawLabel;

    /// <summary>
    /// Types of cards that are avaiable in the game
    /// </summary>
    public int[] typeOfCards = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18 };

    /// <summary>
    /// Static, so one table is shared by every Deck. The row is the card type (row 0 attack, row 1
    /// defuse, up to row 17 bomb) and the column is the variation; Setup fills only the first few
    /// columns of each row.
    /// </summary>
    public static GameObject[,] cardFactory = new GameObject[18, 100];

    /// <summary>
    /// Model references for copying
    /// </summary>
    public GameObject[] attack, defuse, skip, future, shuffle, explosion, burn, trap, steal, duplicate, mass_attack, mass_burn,
    draw_card, gold_skip, coin_card, return_card, clone_card, bomb_card;

    /// <summary>
    /// One array per deck type, chosen by NextPeerManager.deckType 0 to 4. Each CardSetup is a
    /// variant whose ToArray gives card counts, where element k is the count for type id k+1.
    /// </summary>
    public CardSetup[] howManyCardsFromTypeDeck1, howManyCardsFromTypeDeck2, howManyCardsFromTypeDeck3, 
    howManyCardsFromTypeDeck4, howManyCardsFromTypeDeck5;
    /// <summary>
    /// Tutorial decks list type ids in order, top card first. Each id must be below 18, because
    /// CreateDeck counts variations in an 18-slot array.
    /// </summary>
    public int[] tutorialGameDeck, tutorial2GameDeck, tutorial3GameDeck;

    /// <summary>
    /// Lets get started
    /// </summary>
    public void Setup()
    {
        // Each model array must hold at least as many entries as are read here, e.g. eight for
        // defuse and one for each type from duplicate onward; a shorter array throws
        // IndexOutOfRangeException.
        cardFactory[0, 0] = attack[0];
        cardFactory[0, 1] = attack[1];
        cardFactory[0, 2] = attack[2];

        cardFactory[1, 0] = defuse[0];
        cardFactory[1, 1] = defuse[1];
        cardFactory[1, 2] = defuse[2];
        cardFactory[1, 3] = defuse[3];
        cardFactory[1, 4] = defuse[4];
        cardFactory[1, 5] = defuse[5];
        cardFactory[1, 6] = defuse[6];
        cardFactory[1, 7] = defuse[7];

        cardFactory[2, 0] = skip[0];
        cardFactory[2, 1] = skip[1];
        cardFactory[2, 2] = skip[2];
        cardFactory[2, 3] = skip[3];

        cardFactory[3, 0] = future[0];
        cardFactory[3, 1] = future[1];
        cardFactory[3, 2] = future[2];

        cardFactory[4, 0] = shuffle[0];
        cardFactory[4, 1] = shuffle[1];
        cardFactory[4, 2] = shuffle[2];
        cardFactory[4, 3] = shuffle[3];

        cardFactory[5, 0] = explosion[0];
        cardFactory[5, 1] = explosion[1];
        cardFactory[5, 2] = explosion[2];
        cardFactory[5, 3] = explosion[3];
        cardFactory[5, 4] = explosion[4];
        cardFactory[5, 5] = explosion[5];

        cardFactory[6, 0] = burn[0];
        cardFactory[6, 1] = burn[1];
        cardFactory[6, 2] = burn[2];

        cardFactory[7, 0] = trap[0];
        cardFactory[7, 1] = trap[1];
        cardFactory[7, 2] = trap[2];

        cardFactory[8, 0] = steal[0];
        cardFactory[8, 1] = steal[1];
        cardFactory[8, 2] = steal[2];
        cardFactory[9, 0] = duplicate[0];
        cardFactory[10, 0] = mass_attack[0];
        cardFactory[11, 0] = mass_burn[0];
        cardFactory[12, 0] = draw_card[0];
        cardFactory[13, 0] = gold_skip[0];
        cardFactory[14, 0] = coin_card[0];
        cardFactory[15, 0] = return_card[0];
        cardFactory[16, 0] = clone_card[0];
        cardFactory[17, 0] = bomb_card[0];

    }

    // total number of cards inside deck
    public int sizeOfDeck;

    /// <summary>
    /// Complete list of cards in the game
    /// </summary>
    public List<Card> cards;

    /// <summary>
    /// Empties the pile from the top until it is empty; a null list is left as it is.
    /// </summary>
    public void ClearDeck()
    {
        if (cards != null)
        {

            while(cards.Count>0)
            {
                cards[0].RemoveCard(0);

                cards.RemoveAt(0);
            }

        }
    }

    /// <summary>
    ///  Creates deck for the game of random proper cards
    /// </summary>
    public void CreateDeck()
    {
        int[] deck = null;
        int deckSubType = 0;

        // Outside the tutorial, the pile comes from a random variant of the count table for the
        // current deck type; the tutorial uses a fixed order instead.
        if (!GameController.isTutorial)
        {
            switch (NextPeerManager.deckType)
            {
                case 0:
                    // The int overload of Random.Range excludes the upper bound, so every variant
                    // index from 0 to Length-1 can be picked.
                    deckSubType = UnityEngine.Random.Range(0, howManyCardsFromTypeDeck1.Length);
                    deck = howManyCardsFromTypeDeck1[deckSubType].ToArray();
                    break;
                case 1:
                    deckSubType = UnityEngine.Random.Range(0, howManyCardsFromTypeDeck2.Length);
                    deck = howManyCardsFromTypeDeck2[deckSubType].ToArray();
                    break;
                case 2:
                    deckSubType = UnityEngine.Random.Range(0, howManyCardsFromTypeDeck3.Length);
                    deck = howManyCardsFromTypeDeck3[deckSubType].ToArray();
                    break;
                case 3:
                    deckSubType = UnityEngine.Random.Range(0, howManyCardsFromTypeDeck4.Length);
                    deck = howManyCardsFromTypeDeck4[deckSubType].ToArray();
                    break;
                case 4:
                    deckSubType = UnityEngine.Random.Range(0, howManyCardsFromTypeDeck5.Length);
                    deck = howManyCardsFromTypeDeck5[deckSubType].ToArray();
                    break;
            }
        
			Debug.Log("PLAYING SUB DECK: " + deckSubType);
			
			// sizeOfDeck is the sum of all counts, e.g. counts {2,0,1} give 3.
			sizeOfDeck = 0;
			// count how many cards we need
			for (int j = 0; j < deck.Length; j++)
			{
				sizeOfDeck += deck[j];
			}

			// create deck of empty list
			cards = new List<Card>(sizeOfDeck + 1);

			// create deck sorted by game rules
			int x = 1;  // x skips explosion which is created on demand (only when some cards at the end of deck)
			int y = 0;  // y creates proper amount of same cards
			// Trace for counts {2,0,1}: index 0 and 1 add Card(1,0) and Card(1,1), then x moves to
			// 2. The count of 0 for type 2 undoes the index step and moves x to 3. Index 2 adds
			// Card(3,0). The type id is x and the variation is y, counting from 0 per type.
			for (int index = 0; index < sizeOfDeck; index++)
			{
					if (deck[x - 1] == 0) // do we have card to create ?
					{
						// The index step is undone because no card was added, so the loop still
						// adds exactly sizeOfDeck cards.
						index--;
						x++;
						y = 0;
					}
					else
					{
						cards.Add(new Card(x, y));
						cards[cards.Count - 1].model.GetComponent<Renderer>().enabled = false; // may be useful to cards count 
						y++;
						if (y >= deck[x - 1])
						{
							x++;
							y = 0;
						}
					}
			 }

			// shuffle whole deck
			ShuffleTheWholeDeck(cards);

			// shuffle first few cards creating "balanced game"
			ShuffleFirstCards(cards);

			// add defuse card for each player
			for (int j = 0; j < GameController.instance.activePlayers; j++)
			{
				// Defuses (type id 2) are inserted on top after ShuffleFirstCards, one per active
				// player, with variations starting at 4 so each player's copy differs.
				cards.Insert(0, new Card(2, 4 + j));
			}
        }else
        {
            // The first tutorial deck is the default and is kept when curStage is not 1, 2 or 3.
            int[] deckOrder = tutorialGameDeck;

            switch(TutorialMenuController.curStage)
            {
                case 1:
                    deckOrder = tutorialGameDeck;
                    break;
                case 2:
                    deckOrder = tutorial2GameDeck;
                    break;
                case 3:
                    deckOrder = tutorial3GameDeck;
                    break;
            }

            cards = new List<Card>(deckOrder.Length);

            // Per-type counters, so copies of one type get variations 0, 1, 2 in order of
            // appearance.
            int[] howManyCardsOfSameType = new int[18];

            for (int i = 0; i < deckOrder.Length; i++)
            {
                // The post-increment passes the current count as the variation and then raises it.
                cards.Add(new Card(deckOrder[i], howManyCardsOfSameType[deckOrder[i]]++));
                cards[cards.Count - 1].model.GetComponent<Renderer>().enabled = false; // may be useful to cards count 
            }
        }

        // shift all cards lower and reduce its scale
		for (int i = cards.Count - 1; i >= 0; i--)
		{
			// Runs for the cards of both branches: each model moves 10 units down and its scale is
			// reset to 1.
			Vector3 pos = cards[i].model.transform.position;
			pos.y -= 10f;
			cards[i].model.transform.position = pos;
			cards[i].model.transform.localScale = new Vector3(1, 1, 1);
		}

		RefreshCounter();
    }

	public void RefreshCounter()
	{
        // Shows how many cards are still in the pile.
        cardsLeftLabel.text = cards.Count.ToString();
		Invoke("ReturnCounter", 0.3f);
	}

	void ReturnCounter()
	{
	}

    /// <summary>
    /// Unity calls this when a click is released over the deck's collider. Only the local player
    /// may draw, and only on their turn, with draws left and no explosion pending for them.
    /// </summary>
    public void OnMouseUpAsButton()
    {
        PlayerCard player = GameController.instance.players[GameController.instance.playerId];
        if (player.willExplode) return;
        if (player.OnTurn && player.cardDraws > 0)
        {
            if(GameObject.Find("EndTurnLable") != null) GameObject.Find("EndTurnLable").GetComponent<Collider>().enabled = false;
            // block clicking deck (trying to draw) until all card draws will be done
            this.GetComponent<Collider>().enabled = false;

            // Both colliders stay off until EnableCollider runs, and this method schedules that
            // only for a non-explosion card.
            Card newCard = DrawCard(player);
            GameController.SendCommand("DrawCard");
            if (newCard == null)
            {
                return;
            }
            player.SortHand();

            // A drawn explosion is played half a second later with the hand locked. In the
            // tutorial this happens only past stage 20 of stage 3; before that the tutorial object
            // is sent DidDrawExplosion instead.
            if (newCard.type == CardType.EXPLOSION)
            {
                if (GameController.isTutorial)
                {
                    if (TutorialStage3.instance.stage > 20)
                    {
                        DelayedCall.call(0.5f, newCard.PlayCard);
                        player.hand.EnableCards(false);
                    }
                    else
                    {
                        TutorialStage1.instance.gameObject.SendMessage("DidDrawExplosion", newCard);
                    }
                }
                else
                {
                    GameObject.Find("EndTurnLable").GetComponent<Collider>().enabled = false;
                    DelayedCall.call(0.5f, newCard.PlayCard);
                    player.hand.EnableCards(false);
                }
            }
            else
            {
                // After 0.8 seconds the hand, deck and end-turn colliders are enabled again.
                Invoke("EnableCollider", 0.8f);
            }

            if (GameController.isTutorial)
            {
                TutorialStage1.instance.gameObject.SendMessage("DidDrawNewCard", newCard);
            }
        }
    }

    /// <summary>
    /// Moves the top card into p's hand and returns it. Returns null when p is about to explode or
    /// the pile is empty. With deduceDraws false, the draw count, label and animator are left
    /// unchanged.
    /// </summary>
    public Card DrawCard(PlayerCard p, bool deduceDraws = true)
    {       
        if (p.willExplode)
        {
            return null;
        }
        // An empty pile ends the game: the current player's draws are zeroed, their turn is ended
        // and currentTurn is set to -1.
        if (cards.Count == 0)
        {
            Debug.Log("GAME ENDED DUE TO EMPTY DECK");
            GameController.instance.players[GameController.instance.currentTurn].cardDraws = 0;
            GameController.instance.players[GameController.instance.currentTurn].EndTurn(true);
            GameController.instance.currentTurn = -1;
            return null;
        }
        SoundManager.PlaySound(SoundManager.instance.drawCardEffect);
        if (deduceDraws)
        {
            p.cardDraws--;
            cardsToDrawLabel.text = p.cardDraws.ToString();
            GameObject.Find("DrawCards_InfoPlate").GetComponent<Animator>().SetInteger("draws", p.cardDraws);
        }
        // Index 0 is the top of the pile.
        Card newCard = cards[0];
        cards.RemoveAt(0);
        newCard.model.GetComponent<Renderer>().enabled = true;
        p.hand.cards.Add(newCard);
        newCard.hand = p.hand;
        p.SortHand();
        if(p.local && newCard.type == CardType.COIN_CARD)
        {
            SoundManager.PlaySound(SoundManager.instance.coinCardInHand,0,0.2f);
        }
        // The count already includes the new card, so the card that brings the hand to ten or more
        // is burned and made unclickable; explosions are exempt.
        if (newCard.type != CardType.EXPLOSION && p.hand.cards.Count >= 10)
        {
            newCard.BurnCard();
            newCard.model.GetComponent<Collider>().enabled = false;
        }

        // For the local player, the card becomes clickable after one second, but only if it is
        // still in a hand by then.
        if (p.local)
        {
            DelayedCall.call(1, (drawnCard) =>
            {
                if ((drawnCard as Card).hand != null && (drawnCard as Card).hand.cards.IndexOf((drawnCard as Card)) != -1)
                {
                    (drawnCard as Card).model.GetComponent<Collider>().enabled = true;
                    (drawnCard as Card).cardClick.enabled = true;
                }
            },newCard);
        }
        

        RefreshCounter();
        return newCard;
    }

    /// <summary>
    /// Gives the player passed in info up to two cards that are not explosions, searching from the
    /// top and leaving explosions in place. Trace for pile [E, A, E, B, C]: i=0 skips E; A is taken
    /// and the list shifts, so i=1 now points at the second E, which is skipped; B is taken at i=2,
    /// and the loop stops with both explosions and C left.
    /// </summary>
    public void PlayDrawCard(object info = null)
    {
        int hasDrawn = 0;
        int i = 0;
        PlayerCard player = info as PlayerCard;

        if (cards == null)
        {
            return;
        }
        while (hasDrawn<2 && i<cards.Count)
        {
            Card card = cards[i];
            // i is not advanced after a removal, because the next card has moved into slot i.
            if (card.type != CardType.EXPLOSION)
            {
                hasDrawn++;
                cards.Remove(card);
                card.model.GetComponent<Renderer>().enabled = true;
                player.hand.cards.Add(card);
                card.hand = player.hand;
                // Unlike DrawCard, no explosion exemption is needed here, since explosions are
                // never taken.
                if (player.hand.cards.Count >= 10)
                {
                    card.BurnCard();
                    card.model.GetComponent<Collider>().enabled = false;
                    
                }

                if(player.local && card.type == CardType.COIN_CARD)
                {
                    SoundManager.PlaySound(SoundManager.instance.coinCardInHand, 0, 0.2f);
                }

                if (player.local)
                {


                    DelayedCall.call(1, (drawnCard) =>
                    {
                        if ((drawnCard as Card).hand != null && (drawnCard as Card).hand.cards.IndexOf((drawnCard as Card)) != -1)
                        {
                            (drawnCard as Card).cardClick.enabled = true;
                            (drawnCard as Card).model.GetComponent<Collider>().enabled = true;
                        }
                    }, card);
                }

                RefreshCounter();
                player.SortHand();
            }else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Puts a fresh copy of a played explosion back into the pile and animates it from the played
    /// card's pose to the deck, face down. Nothing happens if the card has no model, the pile is
    /// empty or the game is over.
    /// </summary>
    public void ReturnExplosion(Card explosion)
    {
        Debug.Log("Trying to return new explosion to DECK");
        if (explosion.model == null || cards.Count == 0 || GameController.instance.gameOver)
        {
            Debug.Log("Game is over or explosion is invalid canceling return");
            return;
        }

        // The +1 matches the one-based type ids the Card constructor receives elsewhere in this
        // class, e.g. 2 for defuse, whose prefabs sit in cardFactory row 1.
        Card card = new Card((int)explosion.type + 1, explosion.variation);

        card.model.transform.position = explosion.model.transform.position;
        card.model.transform.rotation = explosion.model.transform.rotation;
        card.model.transform.localScale = explosion.model.transform.localScale;

        // The temporary object only computes the deck pose turned 180 degrees about the x axis.
        // iTween is handed the values, so the object can be destroyed right after.
        GameObject targetObject = new GameObject();
        targetObject.transform.position = gameObject.transform.position;
        targetObject.transform.rotation = gameObject.transform.rotation;
        targetObject.transform.localScale = new Vector3(1, 1, 1);
        targetObject.transform.RotateAround(targetObject.transform.position, Vector3.right, 180);
        iTween.MoveTo(card.model, iTween.Hash("position", targetObject.transform.position));
        iTween.RotateTo(card.model, iTween.Hash("rotation", targetObject.transform.rotation.eulerAngles));
        iTween.ScaleTo(card.model, iTween.Hash("scale", targetObject.transform.localScale));
        // The upper bound is excluded, so with five cards the index is 1 to 4: never the top, but
        // possibly just before the last card.
        int index = UnityEngine.Random.Range(1, cards.Count);
        if(GameController.isTutorial)
        {
            // In the tutorial the explosion goes just before the last card.
            index = cards.Count - 1;
        }
        cards.Insert(index, card);
        Destroy(targetObject);

        RefreshCounter();
    }

    /// <summary>
    /// Outside the tutorial the pile is shuffled at once; while tutorial stage 2 is enabled, the
    /// top two cards are removed instead. In both cases the shuffle animation and sounds start 1.5
    /// seconds later.
    /// </summary>
    public void PlayShuffleCard(object dummy = null)
    {
        if (GameController.isTutorial)
        {
            if (TutorialStage2.instance.enabled)
            {
                // The pile must hold at least two cards here.
                cards.RemoveAt(0);
                cards.RemoveAt(0);
            }
        }
        else
        {
            ShuffleTheWholeDeck(cards);
        }


        DelayedCall.call(1.5f, (vars) =>
        {
            GameController.instance.DeckAnimations.Play("BaseLayer.ShuffleDeck", 0, 0.0f);
            SoundManager.PlaySound(SoundManager.instance.deckStartHit, 1f, 2.1666667f);
            SoundManager.PlaySound(SoundManager.instance.deckStartHit, 1f, 2.3333333f);
            SoundManager.PlaySound(SoundManager.instance.shuffleEffect, 1f, 0.6333333f);
            SoundManager.PlaySound(SoundManager.instance.shuffleEffect, 1f, 0.90000f);
            SoundManager.PlaySound(SoundManager.instance.shuffleEffect, 1f, 1.2166666f);
        }, null);
    }

    // cards that are taken by future (so we want to replicate this)
    GameObject[] curFutureCards = new GameObject[3];
    /// <summary>
    /// Start poses of the previewed cards, written by PlayFutureCard.
    /// </summary>
    Vector3[] curFutureCardsPos = new Vector3[3];
    Quaternion[] curFutureCardsRot = new Quaternion[3];

    /// <summary>
    /// Reveals the top cards, up to three, and moves them to the futureCardsPos slots one by one,
    /// at 0.5, 1.0 and 1.5 seconds. The deck and end-turn colliders stay off meanwhile.
    /// </summary>
    public void PlayFutureCard()
    {
        GetComponent<Collider>().enabled = false;
        GameObject.Find("EndTurnLable").GetComponent<Collider>().enabled = false;
        // Shows up to three cards, as many as the deck holds; the empty slots stay null.
        curFutureCards = new GameObject[3];
        for (int i = 0; i < 3 && i < cards.Count; i++)
        {
            cards[i].model.GetComponent<Renderer>().enabled = true;
            curFutureCards[i] = cards[i].model;
            curFutureCardsPos[i] = cards[i].model.transform.position;
            curFutureCardsRot[i] = cards[i].model.transform.rotation;
            Card card = cards[i];
            iTween.MoveTo(card.model, iTween.Hash("delay", 0.5f + 0.5f * i, "position", futureCardsPos[i].position));
            iTween.RotateTo(card.model, iTween.Hash("delay", 0.5f + 0.5f * i, "rotation", futureCardsPos[i].rotation.eulerAngles));
        }

        // Outside the tutorial, and in tutorial stage 3 past step 10, the cards are put back after
        // 4.5 seconds; otherwise no return is scheduled here.
        if (!GameController.isTutorial || TutorialStage3.instance.stage > 10)
            DelayedCall.call(4.5f, HideFutureCard); // delay for 4.5 because its quite precisely matched for current timings (see above)
    }

    /// <summary>
    /// Moves the previewed cards back face down in reverse order: slot 2 after 0.5 s, slot 1 after
    /// 1.0 s and slot 0 after 1.5 s. The colliders come back three seconds later through
    /// EnableCollider.
    /// </summary>
    public void HideFutureCard(object dummy = null)
    {
        GameObject targetObject = new GameObject();
        targetObject.transform.position = gameObject.transform.position;
        targetObject.transform.rotation = gameObject.transform.rotation;
        targetObject.transform.localScale = new Vector3(1, 1, 1);
        targetObject.transform.RotateAround(targetObject.transform.position, Vector3.right, 180);
        for (int i = 0; i < 3; i++)
        {
            // Empty slots, and cards already taken into a hand since the preview, are left as
            // they are.
            if (curFutureCards[i] != null && curFutureCards[i].GetComponent<CardClick>().card.hand == null)
            {
                iTween.MoveTo(curFutureCards[i], iTween.Hash("delay", 0.5f * (3 - i), "position", targetObject.transform.position));
                iTween.RotateTo(curFutureCards[i], iTween.Hash("delay", 0.5f * (3 - i), "rotation", targetObject.transform.rotation.eulerAngles));
            }
        }
        Destroy(targetObject);

        Invoke("EnableCollider", 3f);
    }

    /// <summary>
    /// A UnityException from re-enabling the hand is swallowed, so the deck and end-turn colliders
    /// still come back.
    /// </summary>
    public void EnableCollider()
    {
        try
        {
            GameController.instance.players[GameController.instance.playerId].hand.EnableCards(true);
        }
        catch (UnityException){}
        GetComponent<Collider>().enabled = true;
        if(GameObject.Find("EndTurnLable") != null) GameObject.Find("EndTurnLable").GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// Keeps explosions out of the first activePlayers × (howManyCardsToDealForEachPlayer + 1)
    /// positions by swapping each one with a random card at or beyond that bound. E.g. 3 players
    /// dealt 4 cards each give first = 15, so slots 0 to 14 end up free of explosions.
    /// </summary>
    public void ShuffleFirstCards(List<Card> arr)
    {
        int first = GameController.instance.activePlayers * (GameController.instance.howManyCardsToDealForEachPlayer + 1);
        for (int i = 0; i < first; i++)
        {
            // The while retries when the swapped-in card is also an explosion. The list must be
            // longer than first and hold enough non-explosions past it for this loop to finish.
            while (arr[i].type == CardType.EXPLOSION)
            {
                int j = UnityEngine.Random.Range(first, arr.Count);
                Card tmp = arr[i];
                arr[i] = arr[j];
                arr[j] = tmp;
            }
        }
    }

    public void ShuffleTheWholeDeck(List<Card> arr)
    {
        // Fisher-Yates pass from the back: Random.Range with int bounds excludes the upper
        // bound, so j runs 0..i and a card may keep its place.
        for (int i = arr.Count - 1; i > 0; i--)
        {
            var j = UnityEngine.Random.Range(0, i + 1);
            var tmp = arr[i];
            arr[i] = arr[j];
            arr[j] = tmp;
        }
    }
}
