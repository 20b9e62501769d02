/*
 * Closes the options screen held by the main menu and plays click and pop-up sounds.
 */
using UnityEngine;

public class OptionsCloseButton : MonoBehaviour {

	void OnMouseUpAsButton ()
	{
		MainMenuController.instance.optionsScreen.CloseMenu();
        SoundManager.PlaySound(SoundManager.instance.btnClick, 0, 0);
        SoundManager.PlaySound(SoundManager.instance.popUpOpen, 0, 0.1f);
    }
}
