/*
 * A button that shows a pressed look through the deck menu animator's basicDeck flag, which comes
 * back if the pointer re-enters while the press is held. A completed click waits 0.1 s, then plays
 * the click sound and closes the deck menu. The play menu opens 1.2 s after that.
 */
using UnityEngine;

public class BasicDeckButton : MonoBehaviour {

	bool wasDown, isDown;

	void OnMouseDown() {
		DeckMenuController.instance.GetComponent<Animator>().SetBool("basicDeck", true);
		isDown = true;
		wasDown = true;
	}
	
	void OnMouseExit() {
		DeckMenuController.instance.GetComponent<Animator>().SetBool("basicDeck", false);
		isDown = false;
	}
	
	void OnMouseEnter() {
		if (wasDown) {
			DeckMenuController.instance.GetComponent<Animator>().SetBool("basicDeck", true);
			isDown = true;
		}
	}
	
	void OnMouseUp() {
		DeckMenuController.instance.GetComponent<Animator>().SetBool("basicDeck", false);
		wasDown = false;
		isDown = false;
	}
	
	void OnMouseUpAsButton() {
		if (isDown) {
			Invoke("TriggerButton", 0.1f);
		}
	}

	void TriggerButton() {
		SoundManager.PlaySound(SoundManager.instance.btnClick, 1, 0);
		DeckMenuController.instance.CloseMenu();

		Invoke("OpenPlayMenu", 1.2f);
	}
	void OpenPlayMenu() {
		PlayMenuController.instance.OpenMenu();
	}
}
