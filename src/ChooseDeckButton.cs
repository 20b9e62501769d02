/*
 * Handles a deck choice in the play menu: a release over it plays a click, points the plate
 * animator and PlayDeckButton.currentDeck at this deck, then has PlayMenuController move the glow
 * and show bought state.
 */
using UnityEngine;

public class ChooseDeckButton : MonoBehaviour {

	bool wasDown = false;

	bool isDown = false;

	public int deckId;

	void OnMouseDown ()
	{	
		isDown = true;
		wasDown = true;
	}
	
	void OnMouseExit ()
	{
        isDown = false;
    }	
	void OnMouseEnter ()
	{
        if (wasDown)
        {
            isDown = true;
        }
    }
	void OnMouseUp ()
	{
        wasDown = false;
        isDown = false;
    }	
	void OnMouseUpAsButton ()
	{
        if (isDown)
        {
            TriggerButton();
        }
    }

	void TriggerButton ()
	{
		SoundManager.PlaySound(SoundManager.instance.btnClick);
		PlayMenuController.PlayMenuPlate.GetComponent<Animator>().SetInteger("deck", deckId);
		// deckId 0 gives "deck_1_ID", the free deck.
		PlayDeckButton.currentDeck = "deck_" + (deckId + 1) + "_ID";
		PlayMenuController.instance.RefreshDeckGlow(deckId, gameObject);
    }
}
