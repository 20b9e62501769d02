/*
 * Clicking shows the play-history panel and plays the history click sound.
 */
using UnityEngine;

public class HistoryButton : MonoBehaviour {

	void OnMouseUpAsButton() {
		HistoryController.instance.gameObject.SetActive(true);
		SoundManager.PlaySound(SoundManager.instance.historyClick, 1, 0);
	}

}
