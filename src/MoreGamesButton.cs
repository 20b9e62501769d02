/*
 * A promoted-game button that forwards presses and drags to the screen's scroller. On release it
 * opens the store link only if it moved less than one unit since the press, so a scroll isn't
 * taken as a tap.
 */
using UnityEngine;

public class MoreGamesButton : MonoBehaviour {

	public string appLink;
	Vector3 downPos;

	void OnMouseDown() {
		MainMenuController.instance.moreGamesScreen.GetComponent<MoreGamesScreen>().buttonContainer.GetComponent<MoreGamesScroller>().OnMouseDown();
		downPos= this.transform.position;
	}

	void OnMouseDrag() {
		MainMenuController.instance.moreGamesScreen.GetComponent<MoreGamesScreen>().buttonContainer.GetComponent<MoreGamesScroller>().OnMouseDrag();
	}

	void OnMouseUp() {
		MainMenuController.instance.moreGamesScreen.GetComponent<MoreGamesScreen>().buttonContainer.GetComponent<MoreGamesScroller>().OnMouseUp();
	}

	void OnMouseUpAsButton() {
		if(Vector3.Distance(downPos, this.transform.position) < 1)
			Application.OpenURL(appLink);
	}
}
