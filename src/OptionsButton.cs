/*
 * Main-menu options button: a release over it opens the options screen with its sound.
 */
using UnityEngine;

public class OptionsButton : MonoBehaviour {

	void OnMouseUpAsButton ()
	{
		MainMenuController.instance.optionsScreen.gameObject.SetActive(true);
		MainMenuController.instance.optionsScreen.animController.SetBool("shown", true);
		SoundManager.PlaySound(SoundManager.instance.optionsOpenSound, 1, 0);
	}
}
