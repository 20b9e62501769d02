/*
 * Main-menu more-games button: it holds the MainMenuPlate animator's moreDown flag while pressed
 * and follows the pointer out and back in during the press; a release over it waits 0.1 s, plays a
 * click and shows the more-games screen.
 */
using UnityEngine;

public class MoreButton : MonoBehaviour {

	bool wasDown = false;

	bool isDown = false;
	
	void OnMouseDown ()
	{
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("moreDown", true);
		isDown = true;
		wasDown = true;
	}
	
	void OnMouseExit ()
	{
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("moreDown", false);
        isDown = false;
    }	
	void OnMouseEnter ()
	{
        // The press is restored only if it began on this button and hasn't been released.
        if (wasDown)
        {
            GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("moreDown", true);
            isDown = true;
        }
    }
	void OnMouseUp ()
	{
        Debug.Log("MouseUp");
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("moreDown", false);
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
        MainMenuController.instance.ShowMoreGames();
    }
}
