/*
 * Handles mouse input for one card in a player's hand. A click, or a drag onto the card, selects
 * it, lifts it toward a point above its resting pose and shows a shared glow; moving it into the
 * upper screen area plays it. Only one card per player is selected at a time, because each
 * selection first sends the player's current active card back. Update drives the lift, the play
 * zone check and the release rules every frame, and BackToHand undoes all of it. The resting pose
 * comes from UpdatePosition, so that must be called before a card can be lifted.
 */
using UnityEngine;

public class CardClick : MonoBehaviour
{
    public Card card;
    /// <summary>
    /// Resting pose set through UpdatePosition. BackToHand tweens back to it, and the lift target
    /// is derived from it.
    /// </summary>
    Vector3 initPoint;
    Quaternion initRotation;
    public bool isDragging;
    public bool isSelected;
    public bool isDuplicating;
    public bool isBeingDuplicated;
    /// <summary>
    /// True while the pointer is over the collider. Update only auto-returns a card that has
    /// reached its lift point and is no longer hovered.
    /// </summary>
    public bool isOver;
    /// <summary>
    /// Set for 0.2 seconds after BackToHand, matching the tween time, so OnMouseEnter cannot
    /// reselect a card while the held button sweeps back across it.
    /// </summary>
    bool goingBackToHand;

	void OnMouseDown ()
    {
		if (card.isPlayed || !enabled)
			return;

        if (!isSelected)
        {
            // Deselect the card the player had active, so only one card is lifted and glowing.
            if (card.hand != null &&
                card.hand.player.activeCard != null &&
                card.hand.player.activeCard.cardClick != null)
            {
                card.hand.player.activeCard.cardClick.BackToHand();
            }
            isSelected = true;

            if (card.hand != null)
                card.hand.player.activeCard = card;

            // The glow object is shared by all cards and is reparented to this card and centred.
            // Defuse, trap, bomb and coin cards never get it.
            if (card.hand != null && card.hand.active && GameController.instance.GlowPrefab != null
                && card.type != CardType.DEFUSE && card.type != CardType.TRAP
                && card.type != CardType.BOMB_CARD && card.type != CardType.COIN_CARD)
            {
                GameController.instance.GlowPrefab.transform.parent = transform;
                GameController.instance.GlowPrefab.transform.localPosition = new Vector3(0, 0, 0);
                GameController.instance.GlowPrefab.SetActive(true);
            }
        }
        else
        {
            // A second click on a selected card only acts while duplicating: it plays the card and
            // hides the glow.
            if (isDuplicating)
            {
                card.ClickCard();

                GameController.instance.GlowPrefab.SetActive(false);
            }
        }

    }

    void OnMouseEnter()
    {
        // Set before the early return so hover is tracked even for played or disabled cards.
        isOver = true;

		if (card.isPlayed || !enabled)
			return;
        
        // Holding the button while sliding onto a card selects it the same way a click does, so
        // the player can sweep across the hand.
        if (!goingBackToHand && !isSelected && Input.GetMouseButton(0))
        {
            if (card.hand != null &&
                    card.hand.player.activeCard != null &&
                    card.hand.player.activeCard.cardClick != null)
            {
                card.hand.player.activeCard.cardClick.BackToHand();
            }
            isSelected = true;

            if (card.hand != null)
                card.hand.player.activeCard = card;

            if (card.hand != null && card.hand.active && GameController.instance.GlowPrefab != null
                && card.type != CardType.DEFUSE && card.type != CardType.TRAP
                && card.type != CardType.BOMB_CARD && card.type != CardType.COIN_CARD)
            {
                GameController.instance.GlowPrefab.transform.parent = transform;
                GameController.instance.GlowPrefab.transform.localPosition = new Vector3(0, 0, 0);
                GameController.instance.GlowPrefab.SetActive(true);
            }
        }
    }

    void OnMouseExit()
    {
        isOver = false;
        
        if (card.isPlayed || !enabled)
            return;
        
        // Same lift target as Update uses when not duplicating: x minus 38, y plus 45, z halved.
        // For a resting point (100, 0, 10) it is (62, 45, 5).
        Vector3 goToPoint = initPoint;
        goToPoint.x -= 38;
        goToPoint.y += 45;
        goToPoint.z -= goToPoint.z/2;

        // A selected card that has reached its lift point drops back once the pointer leaves it.
        if (isSelected && Vector3.Distance(transform.position, goToPoint) < 1)
        {
            BackToHand();
        }
    }

    /// <summary>
    /// Stores the pose the card rests at in the hand; the lift target and the return tween both
    /// read it.
    /// </summary>
    public void UpdatePosition(Vector3 pos, Quaternion rot)
    {
        initPoint = pos;
        initRotation = rot;
    }

    void Update()
    {
		if (card == null || !enabled)
			return;

        if (isSelected)
        {
            if (card.type != CardType.DEFUSE && card.type != CardType.TRAP
                && card.type != CardType.BOMB_CARD
                && card.type != CardType.COIN_CARD)
            {
                // Reparented and its rotation reset every frame, since another card may have taken
                // the shared glow.
                GameController.instance.GlowPrefab.transform.parent = transform;
                GameController.instance.GlowPrefab.transform.rotation = new Quaternion();
                GameController.instance.GlowPrefab.transform.localPosition = new Vector3(0, 0, 0);
            }

            Vector3 goToPoint = initPoint;
            goToPoint.x -= 38;
            goToPoint.y += 45;
            goToPoint.z -= goToPoint.z / 2;

            // Doubling after halving restores the resting z, so a duplicating card lifts only in x
            // and y: z 10 becomes 5, then 10 again.
            if (isDuplicating)
            {
                goToPoint.z *= 2;
            }

            // Same drop-back rule as OnMouseExit, for a card that arrives after the pointer has
            // already left.
            if (!isOver && Vector3.Distance(transform.position, goToPoint) < 1)
            {
                BackToHand();
                return;
            }

            // A played card keeps following the lift only while it is being duplicated.
            if (card.isPlayed && !isBeingDuplicated)
                return;

            if (card.hand != null)
            {
                // Seat objects are found by name with the id shifted by one, so local id 0 finds
                // Player1; the card turns to face that seat.
                int localPlayerId = card.hand.player.localId + 1;
                Transform player = GameObject.Find("Player" + localPlayerId).transform;

                // Moves an 8*deltaTime share of the remaining gap each frame, easing out toward
                // the lift point.
                transform.position = Vector3.Lerp(transform.position, goToPoint, 8 * Time.deltaTime);
                transform.rotation = Quaternion.Lerp(transform.rotation, player.rotation, 8 * Time.deltaTime);
            }

            // Played cards that get here are being duplicated; they move but skip the play logic
            // below.
            if (card.isPlayed)
                return;

            // While lifted, the collider becomes 40 by 8 instead of 20 by 12, and BackToHand
            // restores it. Explosion cards keep theirs.
            if (card.type != CardType.EXPLOSION)
            {
                (gameObject.GetComponent<Collider>() as BoxCollider).size = new Vector3(40, 0.55f, 8);
            }

            if (card.hand != null && card.hand.active && !isDuplicating)
            {
                // The play zone is everything above the lift point on screen.
                if (Input.mousePosition.y > Camera.main.WorldToScreenPoint(goToPoint).y)
                {
                    // Swap the normal glow for the play glow, only if the normal glow was showing.
                    if (card.type != CardType.DEFUSE && card.type != CardType.TRAP
                        && card.type != CardType.BOMB_CARD 
                        && card.type != CardType.COIN_CARD)
                    {
                        if (GameController.instance.GlowPrefab.activeSelf)
                        {
                            GameController.instance.GlowPlayPrefab.SetActive(true);
                            GameController.instance.GlowPrefab.SetActive(false);
                        }
                        GameController.instance.GlowPlayPrefab.transform.parent = transform;
                        GameController.instance.GlowPlayPrefab.transform.localPosition = new Vector3(0, 0, 0);
                        GameController.instance.GlowPlayPrefab.transform.localRotation = new Quaternion();
                    }

                    // These types play as soon as the pointer is in the zone with the button held.
                    // All others need the button released there.
                    if (card.type == CardType.NONE || card.type == CardType.STEAL
                        || card.type == CardType.BURN || card.type == CardType.RETURN_CARD
                        || card.type == CardType.CLONE_CARD)
                    {
                        if (Input.GetMouseButton(0))
                        {
                            card.ClickCard();
                        }
                    }
                    else
                    {
                        if (Input.GetMouseButtonUp(0))
                        {
                            card.ClickCard();
                            GameController.instance.GlowPlayPrefab.SetActive(false);
                        }
                    }
                }
                else
                {
                    // Below the line the play glow is swapped back, and releasing there cancels
                    // the selection.
                    if (card.type != CardType.DEFUSE && card.type != CardType.TRAP
                        && card.type != CardType.BOMB_CARD 
                        && card.type != CardType.COIN_CARD)
                    {
                        if (GameController.instance.GlowPlayPrefab.activeSelf)
                        {
                            GameController.instance.GlowPrefab.SetActive(true);
                            GameController.instance.GlowPlayPrefab.SetActive(false);
                        }
                        GameController.instance.GlowPrefab.transform.parent = transform;
                        GameController.instance.GlowPrefab.transform.localPosition = new Vector3(0, 0, 0);
                    }

                    if(Input.GetMouseButtonUp(0))
                        BackToHand();
                }
            }
            else
            {
                // With the hand inactive a release just returns the card; a duplicating card stays
                // lifted until it is clicked.
                if (!isDuplicating && Input.GetMouseButtonUp(0))
                    BackToHand();
            }
        }
        else
        {
            // While duplicating, a click that no highlighted card took (their OnMouseDown comes
            // before Update) cancels the choice, as a miss cancels targeting.
            if (card.hand != null && card.hand.player != null && card.hand.player.duplicateTargeting 
                && Input.GetMouseButtonDown(0))
            {
                card.hand.player.StopDuplicate();
            }
        }
    }

    /// <summary>
    /// Returns the card to its resting pose and clears every trace of selection. Does nothing
    /// without a hand, while disabled, or while duplicating.
    /// </summary>
    public void BackToHand(object info = null)
    {
        if (card.hand == null || !enabled)
            return;
        
        if (isDuplicating)
        {
            return;
        }

        isSelected = false;

        if (!card.isPlayed)
        {
            if(card.type == CardType.CLONE_CARD)
            {
                Debug.Log("RETURNING COPY CARD");
            }
            // Only unplayed cards tween back; a played card only loses its selection, collider
            // size and glow.
            iTween.MoveTo(gameObject, iTween.Hash("time", 0.2f, "position", initPoint));
            iTween.RotateTo(gameObject, iTween.Hash("time", 0.2f, "rotation", initRotation.eulerAngles));
        }

        if (card.type != CardType.EXPLOSION)
        {
            (gameObject.GetComponent<Collider>() as BoxCollider).size = new Vector3(20, 0.55f, 12);
        }

        // Cleared only if this card is still the active one, so returning an old card after a new
        // one took over leaves the new one set.
        if (card.hand.player.activeCard == card)
            card.hand.player.activeCard = null;

        // Both glows are shared, so the selecting code must send the old card back before showing
        // the glow on the new one, or this would hide it.
        GameController.instance.GlowPrefab.SetActive(false);
        GameController.instance.GlowPlayPrefab.SetActive(false);

        goingBackToHand = true;
        // Invoked by method name, so renaming ResetBackToHandBool breaks the reset without an
        // error.
        Invoke("ResetBackToHandBool", 0.2f);
    }

    void ResetBackToHandBool()
    {
        goingBackToHand = false;
    }
}
