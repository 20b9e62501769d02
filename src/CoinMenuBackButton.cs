/*
 * Back button of the coin-pack menu: a release over it resets the pack selection, plays the
 * plate's close animation with a slide sound, and after 0.8 s hides the coin plate and reopens the
 * play menu.
 */
using UnityEngine;

public class CoinMenuBackButton : MonoBehaviour {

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
        // -1 makes SelectPacket fall back to pack 0, so the shop reopens on the first pack.
        MoreCoinsController.instance.SelectPacket(-1);
        PlayMenuController.CoinMenuPlate.GetComponent<Animator>().Play("Base Layer.MoreCoinsPlateClose", 0, 0);
        SoundManager.PlaySound(SoundManager.instance.menuSlide);
        
        // The delay lets the close animation play before the plate is deactivated.
        Invoke("OpenPlayMenu", 0.8f);
    }
    void OpenPlayMenu()
    {
        PlayMenuController.CoinMenuPlate.SetActive(false);
        PlayMenuController.instance.OpenMenu();
    }
    void ReturnToMainCamera()
    {
        GameObject.Find("PlayMenuCam").GetComponent<Camera>().enabled = true;
        GameObject.Find("MoreCoinsCam").GetComponent<Camera>().enabled = false;
        GameObject.Find("GameController").GetComponent<Fader>().StartFade(-1);
    }
}
