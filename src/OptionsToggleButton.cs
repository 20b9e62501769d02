/*
 * Options button that toggles music when isMusic is set and sound otherwise, through the main
 * menu's options screen.
 */
using UnityEngine;

public class OptionsToggleButton : MonoBehaviour {

	public bool isMusic = false;

	void OnMouseUpAsButton ()
	{
		if (isMusic)
		{
			MainMenuController.instance.optionsScreen.ToggleMusic();
		}
		else 
		{
			MainMenuController.instance.optionsScreen.ToggleSound();
		}
	}
}
