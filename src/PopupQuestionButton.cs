/*
 * A yes or no button on the pop-ups. It swells to 1.2x while pressed, and a completed click runs
 * the matching PopUps callback and then hides the active pop-up.
 */
using UnityEngine;

public class PopupQuestionButton : MonoBehaviour {

	bool wasDown, isDown;
	public bool isNo;

	Vector3 startScale = new Vector3(0.4083648f, 0.4083648f, 0.4083648f);


	void OnMouseDown() {
		iTween.ScaleTo(gameObject, startScale * 1.2f, 0.3f);
		isDown = true;
		wasDown = true;
	}

	void OnMouseExit() {
		iTween.ScaleTo(gameObject, startScale, 0.3f);
		isDown = false;
	}

	/// <summary>
	/// Re-entering while the press is still held restores the pressed size.
	/// </summary>
	void OnMouseEnter() {
		if (wasDown) {
			iTween.ScaleTo(gameObject, startScale * 1.2f, 0.3f);
			isDown = true;
		}
	}

	void OnMouseUp() {
		// Stopping the tween first keeps a running scale animation from overriding the reset
		// below.
		iTween.Stop(gameObject);
		gameObject.transform.localScale = startScale;
		wasDown = false;
		isDown = false;
	}

	void OnMouseUpAsButton() {
		wasDown = false;
		isDown = false;
		iTween.Stop(gameObject);
		gameObject.transform.localScale = startScale;
		SoundManager.PlaySound(SoundManager.instance.btnClick, 1, 0);

		// The callback runs before the pop-up is hidden, and both are skipped for a null callback.
		if (isNo) {
			//Cancel Function
			if (PopUps.onCallbackNo != null) {
				PopUps.onCallbackNo(null);
			}
			PopUps.activePopup.SetActive(false);
		} else {
			if (PopUps.onCallback != null) {
				PopUps.onCallback(null);
			}
			PopUps.activePopup.SetActive(false);
		}
	}

}
