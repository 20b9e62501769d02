/*
 * Type choice in the play menu: a click moves the shared selector icon onto this option, swaps the
 * icon texture and makes this option's text the only one shown.
 */
using UnityEngine;

public class PlayMenuTypeSelector : MonoBehaviour {

	public GameObject typeText;
	public Texture iconTexture;

	void OnMouseUpAsButton () 
	{
		PlayMenuController.instance.typeIconSelector.transform.position = transform.position;
		PlayMenuController.instance.typeIconTexture.material.mainTexture = iconTexture;
		PlayMenuController.instance.curSelectedText.SetActive(false);
		PlayMenuController.instance.curSelectedText = typeText;
		PlayMenuController.instance.curSelectedText.SetActive(true);
	}
}
