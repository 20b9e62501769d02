/*
 * Holds one player's cards and lays them out on the table around that seat's anchor object.
 * SortHand orders a local player's cards by type, then places each unplayed card. Cards are
 * centred along one axis and, beyond three cards, tilted into a fan and bowed into an arc.
 * RemoveHand asks every card to remove itself, then drops the list and the player.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Hand  {

	public PlayerCard player;
	public List<Card> cards;
	public bool active;


	public Hand(PlayerCard player)
	{
		this.player = player;
		active = false;
		cards = new List<Card>();
	}

	public void HideHand()
	{
		for (int i = 0; i < cards.Count; i++)
		{
			cards[i].model.GetComponent<Renderer>().enabled = false;
		}
		GameController.instance.GlowPrefab.SetActive(false);
		GameController.instance.GlowPlayPrefab.SetActive(false);
	}
	
	public void ActivateHand()
	{
		active = true;
	}

	public void DeactivateHand()
	{
		active = false;
		// Deactivating also ends any targeting or duplicate selection in progress.
		if (player.isTargeting) player.StopTargeting();
		if (player.duplicateTargeting) player.StopDuplicate();
	}
	
	public void EnableCards(bool enable)
	{
		for (int i = 0; i < cards.Count; i++)
		{
			cards[i].model.GetComponent<Collider>().enabled = enable;
		}
	}
    /// <summary>
    /// The loop never removes entries itself, so it ends only once RemoveCard takes each card out
    /// of this list. Explosions are passed 10 and other cards 0.
    /// </summary>
    public void RemoveHand()
    {
        

        if (cards!=null )
        {
            while(cards.Count>0)
            {
                if(cards[0].type==CardType.EXPLOSION){
                    cards[0].RemoveCard(10);
                }else{
                  cards[0].RemoveCard(0);
              }
                
          }
          cards = null;
      }

      player = null;


  }
  public void SortHand()
  {
    // Only local hands are reordered; OrderBy is stable, so cards of one type keep their relative
    // order.
    if (player.local)
    {
           // sort cards
       cards = cards.OrderBy(x => x.type).ToList();
       
    }

    // Seat anchors are found by name: Player1 for localId 0, Player2 for localId 1, and so on.
    int myId = player.localId + 1;

    Transform t = GameObject.Find("Player" + myId).transform;
    int howMany = cards.Count;

    if (t)
    {
        for (int i = 0; i < howMany; i++)
        {
            if (cards[i].isPlayed) continue;
            cards[i].model.transform.localScale = t.localScale;
            float cardDelta = 6.1f;
            float width = cards[i].model.transform.localScale.x;


            Vector3 newPosition = t.position;
            Quaternion newRotation = t.rotation;

            // Beyond three cards, each card is tilted by -(n-1)*5 + 10i degrees (sign flipped for
            // seats 1 and 3), and spacing shrinks by 0.6 per extra card. With 5 cards the tilts
            // are -20, -10, 0, 10 and 20, and cardDelta becomes 4.9.
            if(howMany > 3)
            {
                Vector3 rotationVector = newRotation.eulerAngles;
                if(player.localId==0||player.localId==2)
                {
                    rotationVector.y += -(howMany - 1) * 5 + 10 * i;
                }else
                {
                    rotationVector.y -= -(howMany - 1) * 5 + 10 * i;
                }
                
                newRotation.eulerAngles = rotationVector;
                cardDelta -= (howMany - 3) * 0.6f;
            }

            // The offset -(n-1)*d*w + 2*d*w*i centres the hand on the anchor, e.g. 5 cards give
            // -4dw, -2dw, 0, 2dw and 4dw. Seats above 1 spread along x and the others along z.
            // Beyond three cards, the absolute offset on the other axis bows the ends into an arc.
            if (player.localId > 1)
            {
                newPosition.x += (-(howMany - 1) * cardDelta * width + cardDelta * 2f * width * i);
                if (howMany > 3)
                {
                    cardDelta = 0.8f;
                    if (player.localId == 0 || player.localId == 2)
                    {
                        newPosition.z -= Mathf.Abs(-(howMany - 1) * cardDelta * width + cardDelta * 2f * width * i);
                    }else
                    {
                        newPosition.z += Mathf.Abs(-(howMany - 1) * cardDelta * width + cardDelta * 2f * width * i);
                    }
                }
            }
            else
            {
                newPosition.z += -(howMany - 1) * cardDelta * width + cardDelta * 2f * width * i;
                if (howMany > 3)
                {
                    cardDelta = 0.8f;
                    if (player.localId == 0 || player.localId == 2)
                    {
                        newPosition.x += Mathf.Abs(-(howMany - 1) * cardDelta * width + cardDelta * 2f * width * i);
                    }else
                    {
                        newPosition.x -= Mathf.Abs(-(howMany - 1) * cardDelta * width + cardDelta * 2f * width * i);
                    }
                }
            }

            // Each later card sits 0.2 higher, so overlapping cards stack in order.
            newPosition.y += i * 0.2f;

            // Cards that are selected or being played are not moved, but their resting pose is
            // still recorded through UpdatePosition.
            if (!cards[i].cardClick.isSelected && !cards[i].isPlayed && !cards[i].isGonnaPlay)
            {
                iTween.MoveTo(cards[i].model, iTween.Hash("time", 1f, "x", newPosition.x, "y", newPosition.y, "z", newPosition.z));
                iTween.RotateTo(cards[i].model, iTween.Hash("time", 1f, "rotation", newRotation.eulerAngles));
            }
            cards[i].cardClick.UpdatePosition(newPosition, newRotation);
        }

    }
}
}
