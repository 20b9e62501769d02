/*
 * Opens modal pop-ups over the view and holds the state their buttons read. Each Show method takes
 * a scene object from GameController's popups array by a fixed index and records it as the active
 * pop-up. It stores the yes and no callbacks, attaches the pop-up to the main camera at a fixed
 * local pose so it moves with the view, shows it and plays the open sound. PopupQuestionButton
 * later runs the stored callback and hides activePopup, so only the latest pop-up's callbacks are
 * live.
 */
using UnityEngine;

public class PopUps {
	/// <summary>
	/// Invoked with null by the yes button; onCallbackNo is invoked by the button marked isNo.
	/// </summary>
	public static System.Action<System.Object> onCallback;
	public static System.Action<System.Object> onCallbackNo;
	public static GameObject activePopup;
	
	/// <summary>
	/// Index 2 holds this pop-up. Clearing the yes callback makes its confirm button only close it.
	/// </summary>
	public static void ShowNSFWComingSoon() {
		GameObject popUp = GameController.instance.popups[2];
		activePopup = popUp;

		onCallback = null;
		popUp.transform.parent = Camera.main.transform;
		popUp.transform.localPosition = new Vector3(0, 0.003504943f, 0.7642365f);
		// Reading the rotation and then setting eulerAngles replaces it outright, so the pop-up
		// always gets the same orientation whatever it had before.
		Quaternion q = popUp.transform.localRotation;
		q.eulerAngles = new Vector3(90, -180, 0);
		popUp.transform.localRotation = q;
		popUp.SetActive(true);
		SoundManager.PlaySound(SoundManager.instance.popUpOpen, 1, 0);
	}
	public static void ShowStoreComingSoon() {
		GameObject popUp = GameController.instance.popups[3];
		activePopup = popUp;
		
		onCallback = null;
		popUp.transform.parent = Camera.main.transform;
		popUp.transform.localPosition = new Vector3(0, 0.003504943f, 0.7642365f);
		Quaternion q = popUp.transform.localRotation;
		q.eulerAngles = new Vector3(90, -180, 0);
		popUp.transform.localRotation = q;
		popUp.SetActive(true);
		SoundManager.PlaySound(SoundManager.instance.popUpOpen, 1, 0);
	}
	/// <summary>
	/// Index 0 is the alert layout, and its Text child receives the message. When callbackNo is
	/// left null, a no press only closes the pop-up.
	/// </summary>
	public static void ShowAlert(string text, System.Action<System.Object> callback, System.Action<System.Object> callbackNo = null) {
		GameObject popUp = GameController.instance.popups[0];
		activePopup = popUp;
		popUp.transform.FindChild("Text").GetComponent<TextMesh>().text = text;

		onCallback = callback;
		onCallbackNo = callbackNo;
		popUp.transform.parent = Camera.main.transform;
		popUp.transform.localPosition = new Vector3(0, 0.003504943f, 0.7642365f);
		Quaternion q = popUp.transform.localRotation;
		q.eulerAngles = new Vector3(90, -180, 0);
		popUp.transform.localRotation = q;
		popUp.SetActive(true);
		SoundManager.PlaySound(SoundManager.instance.popUpOpen, 1, 0);
	}

	/// <summary>
	/// Works like ShowAlert but uses the question layout at index 1.
	/// </summary>
	public static void ShowQuestion(string text, System.Action<System.Object> callback, System.Action<System.Object> callbackNo = null) {
		GameObject popUp = GameController.instance.popups[1];
		activePopup = popUp;
		popUp.transform.FindChild("Text").GetComponent<TextMesh>().text = text;
		
		onCallback = callback;
		onCallbackNo = callbackNo;
		popUp.transform.parent = Camera.main.transform;
		popUp.transform.localPosition = new Vector3(0, 0.003504943f, 0.7642365f);
		Quaternion q = popUp.transform.localRotation;
		q.eulerAngles = new Vector3(90, -180, 0);
		popUp.transform.localRotation = q;
		popUp.SetActive(true);
		SoundManager.PlaySound(SoundManager.instance.popUpOpen, 1, 0);
	}
}
