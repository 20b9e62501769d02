/*
 * Back button of the deck menu: a release over it plays a click, starts the deck menu's close
 * animation and reopens the main menu 1 s later, matching DeckMenuController's own 1 s deactivate
 * delay.
 */
using UnityEngine;

public class DeckMenuBackButton : MonoBehaviour {

	bool wasDown = false;

	bool isDown = false;

    void OnMouseDown ()
    {
        isDown = true;
        wasDown = true;
    }

    void OnMouseExit ()
    {
        isDown = false;
    }	
	void OnMouseEnter ()
	{
        if (wasDown)
        {
            isDown = true;
        }
    }
	void OnMouseUp ()
	{
        wasDown = false;
        isDown = false;
    }	
	void OnMouseUpAsButton ()
	{
        if (isDown)
        {
            TriggerButton();
        }
    }
	void TriggerButton ()
	{
        SoundManager.PlaySound(SoundManager.instance.btnClick);
        DeckMenuController.instance.CloseMenu();
        Invoke("OpenMainMenu", 1f);
    }
	void OpenMainMenu()
	{		
		MainMenuController.instance.OpenMenu();
	}
}
