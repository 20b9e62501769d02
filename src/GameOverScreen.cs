/*
 * A click on the game-over screen asks GameController for its timed game finish.
 */
using UnityEngine;

public class GameOverScreen : MonoBehaviour {

	public GameObject coinWin;
	public TextMesh[] coinWonTexts;

	void OnMouseDown() {
		GameController.instance.FinishGameTimed();
	}

}
