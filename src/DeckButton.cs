/*
 * Main-menu deck button: it holds the MainMenuPlate animator's deckDown flag while pressed, and a
 * release over it waits 0.1 s, then plays a click, fades out, closes the main menu and opens the
 * book.
 */
using UnityEngine;

public class DeckButton : MonoBehaviour {

	bool wasDown = false;

	bool isDown = false;
	
	void OnMouseDown ()
	{
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("deckDown", true);
		isDown = true;
		wasDown = true;
	}
	
	void OnMouseExit ()
	{
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("deckDown", false);
        isDown = false;
    }	
	void OnMouseEnter ()
	{
        // wasDown stays true until release, so dragging back onto the button resumes the pressed
        // look.
        if (wasDown)
        {
            GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("deckDown", true);
            isDown = true;
        }
    }
	void OnMouseUp ()
	{
        Debug.Log("MouseUp");
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("deckDown", false);
        wasDown = false;
        isDown = false;
    }	
	void OnMouseUpAsButton ()
	{
        if (isDown)
        {
            // The 0.1 s delay gives the plate's release a moment to show before the fade starts.
            Invoke("TriggerButton", 0.1f);
        }
    }
	void TriggerButton ()
	{
        SoundManager.PlaySound(SoundManager.instance.btnClick);

        GameObject.Find("GameController").GetComponent<Fader>().StartFade(1);
        MainMenuController.instance.CloseMenu();

        BookController.OpenBook();
    }
}
