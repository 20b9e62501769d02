/*
 * Play-menu button that opens the coin-pack shop: a release over it plays a click, closes the play
 * menu, and 0.8 s later activates the coin menu plate with slide sounds.
 */
using UnityEngine;

public class MoreCoinsButton : MonoBehaviour {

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
        PlayMenuController.instance.CloseMenu();
        // 0.8 s matches PlayMenuController.CloseMenu's own deactivate delay.
        Invoke("ClosePlayMenu", 0.8f);

    }
    void ClosePlayMenu()
    {
        // Activating the plate is what shows the coin menu; the play menu is already closing.
        PlayMenuController.CoinMenuPlate.SetActive(true);
        SoundManager.PlaySound(SoundManager.instance.menuSlide, 1, 0.45f);
        SoundManager.PlaySound(SoundManager.instance.bottomButtonEffect, 1, 0.8f);
    }

	void SwitchToMoreCamera()
	{
		GameObject.Find ("MoreCoinsCam").GetComponent<Camera>().enabled = true;
		GameObject.Find ("PlayMenuCam").GetComponent<Camera>().enabled = false;
		GameObject.Find("GameController").GetComponent<Fader>().StartFade(-1);
	}
}
