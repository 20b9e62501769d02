/*
 * Play-menu back button: a release over it waits 0.1 s, plays a click, closes the play menu and
 * opens the deck menu 1.2 s later, after the play menu's 0.8 s deactivate delay has passed.
 */
using UnityEngine;

public class PlayMenuBackButton : MonoBehaviour {

	bool wasDown = false;

	bool isDown = false;

    void OnMouseDown()
    {
		isDown = true;
		wasDown = true;
	}
	
	void OnMouseExit()
	{
        isDown = false;
    }
    void OnMouseEnter()
    {
        if (wasDown)
        {
            isDown = true;
        }
    }
    void OnMouseUp()
    {
        wasDown = false;
        isDown = false;
    }
	void OnMouseUpAsButton ()
	{
        if (isDown)
        {
            Invoke("TriggerButton", 0.1f);
        }
    }
	void TriggerButton ()
	{
		SoundManager.PlaySound(SoundManager.instance.btnClick);
        PlayMenuController.instance.CloseMenu();
        Invoke("ClosePlayMenu", 1.2f);
    }

    void ClosePlayMenu()
	{
        DeckMenuController.instance.OpenMenu();

    }
}
