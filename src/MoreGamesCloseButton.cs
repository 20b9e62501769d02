/*
 * Hides the more-games screen when this object is clicked and released.
 */
using UnityEngine;

public class MoreGamesCloseButton : MonoBehaviour {

	public GameObject moreGamesScreen;

	void OnMouseUpAsButton() {
		moreGamesScreen.SetActive(false);
	}
}
