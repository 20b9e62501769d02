/*
 * Holds one game card: its type, its variation and the 3D model spawned for it from
 * Deck.cardFactory, with clicks routed back through a CardClick component. A click enters
 * ClickCard, which either hands the card to the owning player's targeting or duplicate flow, sends
 * it back to the hand, or calls PlayCard. PlayCard marks the card played, locks the hand, moves
 * the model toward the owner's seat and applies the per-type effect. For a local owner it also
 * sends a "PlayCard:" command. It then schedules RemoveCard through DelayedCall, where the info
 * argument chooses a full use effect (null) or a quiet removal. CardSetup turns per-type counts
 * into an array indexed by CardType.
 */
using UnityEngine;
using System;

public class Card : IComparable
{
	/// <summary>
	/// Derived in the constructor from a 1-based number, so it always holds the 0-based CardType
	/// value.
	/// </summary>
	public CardType type;
	public int variation;
	public GameObject model;
	public ParticleSystem particles;
	public CardClick cardClick;
	public Hand hand;
	/// <summary>
	/// Set once PlayCard starts, and it makes later ClickCard and PlayCard calls do nothing.
	/// </summary>
	public bool isPlayed;
	/// <summary>
	/// Marks a DEFUSE already scheduled by an EXPLOSION or BOMB_CARD, so that a second search in
	/// the same hand picks a different defuse.
	/// </summary>
	public bool isGonnaPlay;
	/// <summary>
	/// t is 1-based: t = 1 gives CardType index 0. When the factory has no prefab for the requested
	/// variation, the variation-0 prefab of the same type is used, but the variation field still
	/// keeps v.
	/// </summary>
	public Card(int t, int v)
	{
		type = (CardType) (t - 1);
		variation = v;
		
		if (Deck.cardFactory[(int)type, variation] != null)
		{
			model = MonoBehaviour.Instantiate(Deck.cardFactory[(int)type, variation]);
		}
		else
		{
			model = MonoBehaviour.Instantiate(Deck.cardFactory[(int)type, 0]);
		}
		
		model.tag = "Card";
		
		// The model starts 10 units above the deck with the deck's rotation, then is flipped 180
		// degrees about the world right axis through its own position.
		Vector3 pos = GameController.instance.deck.gameObject.transform.position;
		pos.y += 10;
		
		model.transform.position = pos;
		model.transform.rotation = GameController.instance.deck.gameObject.transform.rotation;
		
		model.transform.RotateAround(model.transform.position, Vector3.right, 180);
		
		// The collider and the CardClick are both disabled, so a freshly built card cannot be
		// clicked until other code enables them.
		model.AddComponent<BoxCollider>();
		cardClick = model.AddComponent<CardClick>();
		cardClick.card = this;
		model.GetComponent<Collider>().enabled = false;
		cardClick.enabled = false;
	}
	
	/* IComparable */
	
	int IComparable.CompareTo(System.Object obj)
	{
		Card c = obj as Card;
		
		if (type < c.type)
		{
			return -1;
		}
		else if (type > c.type)
		{
			return 1;
		}
		else
		{
			if (variation < c.variation)
			{
				return -1;
			}
			else if (variation > c.variation)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}
	
	/* EVENTS */
	
	public void ClickCard(System.Object dummy = null)
	{
		if (isPlayed) return;
		
		Debug.Log("CLICK CARD "+type.ToString());
		
		// Duplicate targeting on the owner takes priority over everything below, and it is checked
		// before hand.active.
		if (hand.player.duplicateTargeting)
		{
			Debug.Log("DUPLICATE " + type.ToString());
			hand.player.DuplicateClick(this);
			return;
		}
		
		if (hand != null && hand.active)
		{
			// Only cards that set play to true are played here. Targeted types pass to the
			// player's StartTargeting, and the types that cannot be played by a click are sent
			// back with BackToHand.
			bool play;
			switch (type)
			{
				case CardType.ATTACK:
					play = false;
					hand.player.StartTargeting(this);
					break;
				
				case CardType.DEFUSE:
					play = false;
					cardClick.BackToHand();
					break;
				
				case CardType.SKIP:
					play = false;
					// SKIP (and GOLD_SKIP below) can only be played while the owner still owes
					// draws. At zero owed draws the card goes back to the hand.
					if (hand.player.cardDraws > 0)
					{
						play = true;
					}
					else
					{
						cardClick.BackToHand();
					}
					break;
				
				case CardType.FUTURE:
					play = true;
					break;
				
				case CardType.SHUFFLE:
					play = true;
					break;
				
				case CardType.BURN:
					play = false;
					hand.player.StartTargeting(this);
					break;
				
				case CardType.TRAP:
					// A TRAP click neither plays the card nor calls BackToHand. Traps are played
					// from the MASS_ATTACK and MASS_BURN paths instead.
					play = false;
					break;
				
				case CardType.STEAL:
					play = false;
					hand.player.StartTargeting(this);
					break;
				
				case CardType.DUPLICATE:
					play = false;
					hand.player.StartDuplicate(this);
					break;

				case CardType.MASS_ATTACK:
					play = true;
					break;

				case CardType.MASS_BURN:
					play = true;
					break;

				case CardType.DRAW_CARD:
					play = true;
					break;

				case CardType.GOLD_SKIP:
					play = false;
					if (hand.player.cardDraws > 0)
					{
						play = true;
					}
					else
					{
						cardClick.BackToHand();
					}
					break;

				case CardType.COIN_CARD:
					play = false;
					cardClick.BackToHand();
					break;

				case CardType.RETURN_CARD:
					play = false;
					hand.player.StartTargeting(this);
					break;

				case CardType.CLONE_CARD:
					play = false;
					hand.player.StartTargeting(this);
					break;

				case CardType.BOMB_CARD:
					play = false;
					cardClick.BackToHand();
					break;

				default:
					play = false;
					break;
			}
			
			if (play) PlayCard();
		}
	}
	
	/// <summary>
	/// info is read only by STEAL, to choose the removal delay, and by DUPLICATE, where it is
	/// passed on to ReturnNewCard. Disabling the hand first stops other cards being used while this
	/// one resolves.
	/// </summary>
	public void PlayCard(System.Object info = null)
	{
		if (isPlayed) return;
		
		isPlayed = true;
		if (hand != null)
		{
			hand.EnableCards(false);
		}
		
		Debug.Log("PLAY CARD: "+type);
		
		switch (type)
		{
			case CardType.ATTACK:
				PlayCardAnimation();
				DelayedCall.call(2f, RemoveCard);
				break;
			
			case CardType.DEFUSE:
				PlayCardAnimation(-7);
				SoundManager.PlaySound(SoundManager.instance.defuseCardEffect,0,0);
				DelayedCall.call(1f, RemoveCard);
				HistoryController.instance.AddEntry(hand.player,this);
				break;
			
			case CardType.SKIP:
				PlayCardAnimation();
				if (hand.player.local)
				{
					// The command carries the 0-based type index, and it is sent only when the
					// owner is the local player.
					GameController.SendCommand("PlayCard:" + ((int)type));
				}
				SoundManager.PlaySound(SoundManager.instance.skipEffect);
				// Each SKIP cancels one owed draw. The label and the "draws" animator parameter
				// are refreshed with the new count.
				hand.player.cardDraws--;
				GameController.instance.deck.cardsToDrawLabel.text = hand.player.cardDraws.ToString();
				GameObject.Find("DrawCards_InfoPlate").GetComponent<Animator>().SetInteger("draws", hand.player.cardDraws);
				// Switching the effect object off and then on restarts it even if it is already
				// active.
				GameController.instance.SkipCardEffect.SetActive(false);
				GameController.instance.SkipCardEffect.SetActive(true);
				DelayedCall.call(2f, RemoveCard);
				if (GameController.isTutorial)
				{
					TutorialStage1.instance.gameObject.SendMessage("DidUseSkip");
				}
				HistoryController.instance.AddEntry(hand.player,this);
				break;
			
			case CardType.FUTURE:
				PlayCardAnimation();
				SoundManager.PlaySound(SoundManager.instance.seeTheFuture);
				if (hand.player.local)
				{
					GameController.instance.deck.PlayFutureCard();
					GameController.SendCommand("PlayCard:" + ((int)type));
				}
				DelayedCall.call(2f, RemoveCard);
				if (GameController.isTutorial)
				{
					TutorialStage1.instance.gameObject.SendMessage("DidUseFuture");
				}
				HistoryController.instance.AddEntry(hand.player,this);
				break;
			
			case CardType.SHUFFLE:
				PlayCardAnimation();
				if (hand.player.local)
				{
					GameController.SendCommand("PlayCard:" + ((int)type));
				}
				GameController.instance.deck.PlayShuffleCard();
				DelayedCall.call(2f, RemoveCard);
				if (GameController.isTutorial)
				{
					TutorialStage1.instance.gameObject.SendMessage("DidUseShuffle");
				}			
				HistoryController.instance.AddEntry(hand.player,this);
				break;
			
			case CardType.EXPLOSION:
				
				// The first DEFUSE not yet claimed is played after 1s. The explosion is then
				// removed at 2s with info 10, which makes RemoveCard return it to the deck. With
				// no defuse, the owner is flagged willExplode, the card is removed at 1s (also
				// returned to the deck), and Explode runs at 2s. The +7 offset here and the
				// defuse's -7 offset place the two cards apart.
				bool defuse = false;
				if (hand != null && hand.cards != null)
				{
					for (int i = 0; i < hand.cards.Count; i++)
					{
						Card c = hand.cards[i];
						if (c.type == CardType.DEFUSE && c.isGonnaPlay == false)
						{
							defuse = true;
							c.isGonnaPlay = true;
							DelayedCall.call(1f, c.PlayCard);
							DelayedCall.call(2f, RemoveCard,10);
							break;
						}
					}
				}
				
				if (!defuse)
				{
					hand.player.willExplode = true;
					DelayedCall.call(1f, RemoveCard,10);
					DelayedCall.call(2f, hand.player.Explode);
					PlayCardAnimation();
				}
				else
				{
					PlayCardAnimation(7);
				}
				// At 2.5s the deck becomes clickable again, and the end-turn label does too, but
				// only when the current turn is this client's player.
				DelayedCall.call(2.5f, (System.Object var) => { GameObject.Find("Deck").GetComponent<Collider>().enabled = true; if (GameController.instance.currentTurn == GameController.instance.playerId) { GameObject.Find("EndTurnLable").GetComponent<Collider>().enabled = true; } });
				if (hand.player.local)
				{
					GameController.SendCommand("PlayCard:" + ((int)type));
				}
				HistoryController.instance.AddEntry(hand.player,this,null,defuse);
				break;
			
			case CardType.BURN:
				PlayCardAnimation();
				DelayedCall.call(2f, RemoveCard);
				break;
			
			case CardType.TRAP:
				PlayCardAnimation();
				DelayedCall.call(2f, RemoveCard);
				break;
			
			case CardType.STEAL:
				PlayCardAnimation();
				// A non-null info marks a play where the card is removed early, at 0.8 seconds
				// instead of 2.
				if (info != null)
				{
					DelayedCall.call(0.8f, RemoveCard);
				}
				else
				{
					DelayedCall.call(2f, RemoveCard);
				}
				break;
			
			case CardType.DUPLICATE:
				PlayCardAnimation();
				// The duplicate card goes back to the hand at 2s, and the card it produced is
				// built from info at 4s.
				DelayedCall.call(2f, ReturnDuplicateToHand);
				DelayedCall.call(4f, ReturnNewCard, info);
				SoundManager.PlaySound(SoundManager.instance.duplicateEffect);
				HistoryController.instance.AddEntry(hand.player,this);
				break;

			case CardType.MASS_ATTACK:
			{
				PlayCardAnimation();
				SoundManager.PlaySound(SoundManager.instance.massAttackEffect);
				if (hand.player.local)
				{
					GameController.SendCommand("PlayCard:" + ((int)type));
					// counting holds, per pId, the hand index of the trap that player played, or
					// -1 if none. Its four slots assume pId values 0 to 3.
					var counters = 0;
					bool cardUsed = false;
					bool trapUsed = false;
					var counting = new int[] {-1,-1,-1,-1};
					for (int i = 0; i < GameController.instance.players.Length; i++)
					{
						var player = GameController.instance.players[i];
						if (player == hand.player || player.isDead || player.hand == null) continue;
						cardUsed = false;
						GameController.SendCommand("MassAttackPlayer:" + player.pId);
						// Only the first unplayed TRAP in a hand is used. Playing it delays its
						// own removal by 2s, so index j still points at it when the history
						// entries below are written.
						for (int j = 0; j < player.hand.cards.Count; j++)
						{
							if (player.hand.cards[j].type == CardType.TRAP && player.hand.cards[j].isPlayed == false)
							{
								cardUsed = true;
								trapUsed = true;
								player.hand.cards[j].PlayCard();
								counting[player.pId] = j;
								counters++;
								break;
							}
						}
						// A trap turns the attack back: the attacker gains the extra draw, and the
						// effect is placed at a fifth of the attacker's plane position. Without a
						// trap, the target gains the draw, and the effect is placed at half of the
						// target's plane position.
						if (cardUsed)
						{
							hand.player.cardDraws++;
							GameController.instance.deck.cardsToDrawLabel.text = hand.player.cardDraws.ToString();
							GameObject.Find("DrawCards_InfoPlate").GetComponent<Animator>().SetInteger("draws", hand.player.cardDraws);
							
							var playerId = hand.player.localId + 1;
							
							var effect = MonoBehaviour.Instantiate(GameController.instance.AttackCardEffect);
							effect.transform.position = new Vector3(GameObject.Find("Player" + playerId).transform.FindChild("Plane").transform.position.x/5,63,GameObject.Find("Player" + playerId).transform.FindChild("Plane").transform.position.z/5);
						}
						else
						{
							player.cardDraws++;
							
							var playerId = player.localId + 1;
							var effect = MonoBehaviour.Instantiate(GameController.instance.AttackCardEffect);
							effect.transform.position = new Vector3(GameObject.Find("Player" + playerId).transform.FindChild("Plane").transform.position.x/2,63,GameObject.Find("Player" + playerId).transform.FindChild("Plane").transform.position.z/2);
						}
					}
					
					HistoryController.instance.AddEntry(hand.player,this,null,trapUsed);
					for (var i = 0; i < 4; i++)
					{
						if (counting[i] > -1)
						{
							// The post-decrement is true for each entry, because counters equals
							// the number of filled slots. With two traps, the checks are 2 > 0 and
							// then 1 > 0.
							HistoryController.instance.AddEntry(GameController.instance.players[i],GameController.instance.players[i].hand.cards[counting[i]],hand.player,(counters-->0));
						}
					}
				}
				else
				{
					HistoryController.instance.AddEntry(hand.player,this);
				}
				
				DelayedCall.call(2f, RemoveCard);
				break;
			}
			
			case CardType.MASS_BURN:
			{
				PlayCardAnimation();
				if (hand.player.local)
				{
					GameController.SendCommand("PlayCard:" + ((int)type));
					var counters = 0;
					bool cardUsed = false;
					bool trapUsed = false;
					var counting = new int[] {-1,-1,-1,-1};
					for (int i = 0; i < GameController.instance.players.Length; i++)
					{
						var player = GameController.instance.players[i];
						if (player == hand.player || player.isDead || player.hand == null) continue;
						// Players with empty hands are skipped. A trap blocks the burn and is
						// reported with -1. Otherwise a random card is burned and its type index
						// is sent.
						if (player.hand.cards.Count > 0)
						{
							cardUsed = false;
							for (int j = 0; j < player.hand.cards.Count; j++)
							{
								if (player.hand.cards[j].type == CardType.TRAP && player.hand.cards[j].isPlayed == false)
								{
									cardUsed = true;
									trapUsed = true;
									player.hand.cards[j].PlayCard();
									counting[player.pId] = j;
									counters++;
									break;
								}
							}
							if (cardUsed)
							{
								GameController.SendCommand("MassBurnPlayer:" + player.pId + ",-1");
							}
							else
							{
								// One generator for all players, so each loses a card at its own
								// random index.
								var rnd = UnityEngine.Random.Range(0, player.hand.cards.Count);
								
								var card = player.hand.cards[rnd];
								GameController.SendCommand("MassBurnPlayer:" + player.pId + "," + ((int) card.type));
								card.BurnCard();
							}
						}
					}
					
					// The trap sound plays once, however many traps were used.
					if (trapUsed)
					{
						SoundManager.PlaySound(SoundManager.instance.trapEffect);
					}
					
					HistoryController.instance.AddEntry(hand.player,this,null,trapUsed);
					for (var i = 0; i < 4; i++)
					{
						if (counting[i] > -1)
						{
							HistoryController.instance.AddEntry(GameController.instance.players[i],GameController.instance.players[i].hand.cards[counting[i]],hand.player,(counters-->0));
						}
					}
				}
				else
				{
					HistoryController.instance.AddEntry(hand.player,this);
				}
				
				DelayedCall.call(2f, RemoveCard);
				break;
			}
			
			case CardType.DRAW_CARD:
				PlayCardAnimation();
				if (hand.player.local)
				{
					GameController.SendCommand("PlayCard:" + ((int)type));
				}
				SoundManager.PlaySound(SoundManager.instance.playDrawCard);
				// The draw is scheduled 0.5s after the card's own removal at 1s.
				DelayedCall.call(1.5f, GameController.instance.deck.PlayDrawCard, hand.player);
				DelayedCall.call(1f, RemoveCard);
				HistoryController.instance.AddEntry(hand.player,this);
				break;
			
			case CardType.GOLD_SKIP:
				PlayCardAnimation();
				SoundManager.PlaySound(SoundManager.instance.goldSkipEffect,0,0);
				// All owed draws are cleared at once. A local owner then moves straight to the
				// next turn.
				hand.player.cardDraws = 0;
				DelayedCall.call(1f, RemoveCard);
				if (hand.player.local)
				{
					GameController.SendCommand("PlayCard:" + ((int)type));
					GameController.instance.NextTurn();
				}
				HistoryController.instance.AddEntry(hand.player,this);
				break;
			
			case CardType.RETURN_CARD:
				PlayCardAnimation();
				DelayedCall.call(2f, RemoveCard);
				break;
			
			case CardType.CLONE_CARD:
				PlayCardAnimation();
				DelayedCall.call(2f, RemoveCard);
				break;
			
			case CardType.BOMB_CARD:
			
				// This follows EXPLOSION, except that willExplode is never set and no removal
				// returns the bomb to the deck. Only the deck collider is re-enabled, and the
				// history entry carries no defuse flag.
				bool defuse2 = false;
				if (hand != null && hand.cards != null)
				{
					for (int i = 0; i < hand.cards.Count; i++)
					{
						Card c = hand.cards[i];
						if (c.type == CardType.DEFUSE && c.isGonnaPlay == false)
						{
							defuse2 = true;
							c.isGonnaPlay = true;
							DelayedCall.call(1f, c.PlayCard);
							// Unlike EXPLOSION, the bomb is removed with a null info, so it is
							// destroyed with the use effect rather than returned to the deck.
							DelayedCall.call(2f, RemoveCard);
							break;
						}
					}
				}

				SoundManager.PlaySound(SoundManager.instance.bombCardEffect,0,0.2f);
				
				if (!defuse2)
				{
					// With no defuse, the null info gives the full use effect and re-enables a
					// local owner's cards before Explode runs at 2s.
					DelayedCall.call(1f, RemoveCard);
					DelayedCall.call(2f, hand.player.Explode);
					PlayCardAnimation();
				}
				else
				{
					PlayCardAnimation(7);
				}
				DelayedCall.call(2.5f, (System.Object var) =>
				{
					GameObject.Find("Deck").GetComponent<Collider>().enabled = true;
				});
				if (hand.player.local)
				{
					GameController.SendCommand("PlayCard:" + ((int)type));
				}
				HistoryController.instance.AddEntry(hand.player,this);
				break;			
		}
	}
	
	/// <summary>
	/// The card is briefly unmarked around BackToHand, then marked played again, so it stays locked
	/// against further clicks and plays.
	/// </summary>
	public void ReturnDuplicateToHand(System.Object dummy = null)
	{
		isPlayed = false;
		this.cardClick.enabled = true;
		cardClick.isDuplicating = false;
		cardClick.BackToHand();
		isPlayed = true;

		Debug.Log("BACK TO HAND");
	}
	
	public void ReturnNewCard(System.Object info = null)
	{
		// info must be a List<object> holding the new card's type index first and its variation
		// second. The type is 0-based here, and the +1 below matches the Card constructor, which
		// subtracts 1.
		CardType newType = (CardType) (int) (info as System.Collections.Generic.List<System.Object>)[0];
		int newVar = (int)(info as System.Collections.Generic.List<System.Object>)[1];
		
		// The Card constructor expects a 1-based type, so the 0-based type is raised by one. The
		// new card takes over the old model's position, rotation and scale, so it appears where
		// the duplicate was.
		Card c = new Card((int) newType + 1, newVar);
		c.model.transform.position = model.transform.position;
		c.model.transform.rotation = model.transform.rotation;
		c.model.transform.localScale = model.transform.localScale;
		
		c.hand = hand;
		
		hand.cards.Add(c);
		
		Debug.Log("ADD NEW CARD");
		
		DelayedCall.call(0.3f,hand.player.SortHand); 
		
		// An info of 0 removes this card without the use effect or a sort, because the sort is
		// already scheduled above.
		RemoveCard(0);
		Debug.Log("REMOVE CARD");
	}
	
	/// <summary>
	/// The card leaves the hand list at once, while its model keeps moving for about 2.5 more
	/// seconds. Its collider is turned off so the burning model cannot be clicked.
	/// </summary>
	public void BurnCard()
	{
		hand.cards.Remove(this);
		
		var playerId = hand.player.localId + 1;
		// The target is the seat's plane position with x and z halved and y raised by 20. For
		// seats after the first, the yaw is zeroed.
		var plane = GameObject.Find("Player" + playerId).transform.FindChild("Plane").transform;
		var pos = plane.position;
		pos.x /= 2;
		pos.y += 20;
		pos.z /= 2;
		
		var rot = GameObject.Find("Player" + playerId).transform.rotation.eulerAngles;
		
		if (playerId > 1) rot.y = 0;
			
			model.GetComponent<Collider>().enabled = false;
			
			iTween.MoveTo(model, iTween.Hash(
				"time",0.5f,
				"x",pos.x,
				"y",pos.y,
				"z",pos.z));
				iTween.RotateTo(model, iTween.Hash(
					"time",0.5f,
					"rotation",rot));
					
					DelayedCall.call(0.5f,ContinueBurnCard);
	}
	
	/// <summary>
	/// Skipped if the model was destroyed during the 0.5s move. The fire object is scaled like the
	/// card and raised by 0.2.
	/// </summary>
	private void ContinueBurnCard(System.Object dummy = null)
	{
		if (model != null)
		{
			var fire = MonoBehaviour.Instantiate(GameController.instance.CardsBurnPrefab,model.transform.position,model.transform.rotation);
			fire.transform.localScale = model.transform.localScale;
			fire.transform.position = new Vector3(fire.transform.position.x,fire.transform.position.y+0.2f,fire.transform.position.z);
			SoundManager.PlaySound(SoundManager.instance.burnEffect,0,0);
			
			DelayedCall.call(2f, (System.Object card) =>
			{
				var g = card as GameObject;
				
				g.transform.FindChild("Fire").gameObject.SetActive(false);
				g.GetComponent<Animator>().SetBool("play",true);
				
				// The player is read before RemoveCard, because RemoveCard clears hand. That
				// reference is still needed to sort afterwards.
				var p = hand.player;
				RemoveCard(0);
				
				p.SortHand();
				SoundManager.PlaySound(SoundManager.instance.cardUseEffect);
			},fire);
			// The fire object is destroyed at 5s, 3s after its animation starts.
			DelayedCall.call(5f, RemoveCardUseAnimation,fire);
		}
	}
	
	/// <summary>
	/// The destination is the owner's seat plane with x and z halved, y raised by 20 and z shifted
	/// by offsetY. For example, a plane at (40, 0, -60) with offsetY 7 gives (20, 20, -23). The
	/// rotation always comes from Player1, whatever the owner.
	/// </summary>
	public void PlayCardAnimation(float offsetY = 0)
	{
		var playerId = hand.player.localId + 1;
		var plane = GameObject.Find("Player" + playerId).transform.FindChild("Plane").transform;
		var pos = plane.position;
		pos.x /= 2;
		pos.y += 20;
		pos.z /= 2;
		pos.z += offsetY;
		
		var rot = GameObject.Find("Player1").transform.rotation.eulerAngles;
		
		this.cardClick.isSelected = false;
		
		iTween.MoveTo(model, iTween.Hash(
			"time",0.5f,
			"x",pos.x,
			"y",pos.y,
			"z",pos.z));
			iTween.RotateTo(model, iTween.Hash(
				"time",0.5f,
				"rotation",rot));
	}
	
	public void PlayDuplicateEffect(System.Object dummy = null)
	{
		// iTween counts RotateBy amounts in full turns, so x = 2 is 720 degrees about x. At 360
		// degrees per second, that takes about 2 seconds.
		iTween.RotateBy(model, iTween.Hash(
			"speed",360f,
			"x",2,
			"easetype", "linear"));
	}
	
	public void RemoveCard(System.Object info = null)
	{
		// Returning when the model is already gone makes repeated scheduled removals of the same
		// card harmless.
		if (model == null) return;
		
		// A 10 only means "return to deck" for EXPLOSION cards. Any non-null info still
		// suppresses the use effect, the sound, re-enabling the hand and the sort. The (int) unbox
		// requires every non-null info passed here to be a boxed int.
		if (info != null && (int) info == 10 && type == CardType.EXPLOSION)
		{
			Debug.Log("Removing Exploding card...");
			GameController.instance.deck.ReturnExplosion(this);
			if (hand != null && hand.player.local)
			{
				hand.EnableCards(true);
			}
		}
		
		// Only a null info shows the use prefab and plays the sound. Hand cards are re-enabled
		// here for every type except FUTURE, which leaves a local owner's cards disabled.
		if (info == null)
		{
			var cardUse = MonoBehaviour.Instantiate(GameController.instance.CardsUsePrefab,model.transform.position,model.transform.rotation);
			DelayedCall.call(2f, RemoveCardUseAnimation,cardUse);
			
			SoundManager.PlaySound(SoundManager.instance.cardUseEffect);
		
			if (hand != null && hand.player.local && type != CardType.FUTURE)
			{
				hand.EnableCards(true);
			}
		}
		
		if (hand != null)
		{
			if (hand.cards.IndexOf(this) != -1)
			{
				hand.cards.Remove(this);
			}
			
			// Sorting happens only on a null info. Callers that pass a value sort on their own
			// schedule.
			if (info == null)
			{
				hand.SortHand();
			}
		}
		
		// The glow objects are detached before Destroy, because Unity destroys children along with
		// their parent.
		if (model != null && GameController.instance.GlowPrefab.transform.parent == model.transform)
		{
			GameController.instance.GlowPrefab.transform.parent = null;
		}
		
		if (model != null && GameController.instance.GlowPlayPrefab.transform.parent == model.transform)
		{
			GameController.instance.GlowPlayPrefab.transform.parent = null;
		}
		
		MonoBehaviour.Destroy(model);
		// The references are cleared so a later call sees a removed card and stops at the
		// null-model check.
		model = null;
		cardClick = null;
		hand = null;
	}
	
	public void RemoveCardUseAnimation(System.Object cardUse)
	{
		// This is the callback for the use and burn effect objects that DelayedCall passes back.
		MonoBehaviour.Destroy((cardUse as GameObject));
	}
}

/// <summary>
/// Serializable per-type card counts, with one field for each CardType.
/// </summary>
[System.Serializable]
public class CardSetup
{
	public CardSetup()
	{
		
	}
	
	public int attack;
	public int defuse;
	public int skip;
	public int future;
	public int shuffle;
	public int explosion;
	public int burn;
	public int trap;
	public int steal;
	public int dupicate;
	public int massAttack;
	public int massBurn;
	public int draw;
	public int goldSkip;
	public int coin;
	public int returnCard;
	public int clone;
	public int bomb;
	
	public int[] ToArray()
	{
		// The 18 slots must cover every CardType index assigned below. Each count lands at its
		// type's index, so result[(int)CardType.BOMB_CARD] holds bomb.
		var result = new int[18];
		result[(int) CardType.ATTACK] = attack;
		result[(int) CardType.DEFUSE] = defuse;
		result[(int) CardType.SKIP] = skip;
		result[(int) CardType.FUTURE] = future;
		result[(int) CardType.SHUFFLE] = shuffle;
		result[(int) CardType.EXPLOSION] = explosion;
		result[(int) CardType.BURN] = burn;
		result[(int) CardType.TRAP] = trap;
		result[(int) CardType.STEAL] = steal;
		result[(int) CardType.DUPLICATE] = dupicate;
		result[(int) CardType.MASS_ATTACK] = massAttack;
		result[(int) CardType.MASS_BURN] = massBurn;
		result[(int) CardType.DRAW_CARD] = draw;
		result[(int) CardType.GOLD_SKIP] = goldSkip;
		result[(int) CardType.COIN_CARD] = coin;
		result[(int) CardType.RETURN_CARD] = returnCard;
		result[(int) CardType.CLONE_CARD] = clone;
		result[(int) CardType.BOMB_CARD] = bomb;
		return result;
	}
}
