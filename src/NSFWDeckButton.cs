/*
 * Deck-menu button for the NSFW deck: it holds the deck menu animator's nsfwDeck flag while
 * pressed, and a release over it waits 0.1 s, then shows a coming-soon pop-up with its sound
 * instead of opening a deck.
 */
using UnityEngine;

public class NSFWDeckButton : MonoBehaviour {

	bool wasDown = false;

	bool isDown = false;

    void OnMouseDown()
    {
        DeckMenuController.instance.GetComponent<Animator>().SetBool("nsfwDeck", true);
		isDown = true;
		wasDown = true;
	}

    void OnMouseExit()
    {
        DeckMenuController.instance.GetComponent<Animator>().SetBool("nsfwDeck", false);
        isDown = false;
    }
    void OnMouseEnter()
    {
        // Re-entering restores the press only if it began here and hasn't been released.
        if (wasDown)
        {
            DeckMenuController.instance.GetComponent<Animator>().SetBool("nsfwDeck", true);
            isDown = true;
        }
    }
    void OnMouseUp()
    {
        DeckMenuController.instance.GetComponent<Animator>().SetBool("nsfwDeck", false);
        wasDown = false;
        isDown = false;
    }
    void OnMouseUpAsButton()
    {
        if (isDown)
        {
            Invoke("TriggerButton", 0.1f);
        }
    }
	void TriggerButton ()
	{
        PopUps.ShowNSFWComingSoon();
        SoundManager.PlaySound(SoundManager.instance.nsfwComingSoon, 0, 0.5f);
    }

    void OpenPlayMenu()
	{
        PlayMenuController.instance.OpenMenu();
    }
}
