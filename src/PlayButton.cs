/*
 * Main-menu play button: it holds the MainMenuPlate animator's playDown flag while pressed, and a
 * release over it waits 0.1 s, plays a click, closes the main menu and opens the deck menu 1.2 s
 * later.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

	bool wasDown = false;

	bool isDown = false;

    void OnMouseDown()
    {
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("playDown", true);
		isDown = true;
		wasDown = true;
	}
	
	void OnMouseExit()
	{
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("playDown", false);
        isDown = false;
    }
    void OnMouseEnter()
    {
        if (wasDown)
        {
            GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("playDown", true);
            isDown = true;
        }
    }
    void OnMouseUp()
    {
        Debug.Log("MouseUp");
        GameObject.Find("MainMenuPlate").GetComponent<Animator>().SetBool("playDown", false);
        wasDown = false;
        isDown = false;
    }
    void OnMouseUpAsButton()
    {
        if (isDown)
        {
            Invoke("TriggerButton", 0.1f);
        }
    }
	void TriggerButton ()
	{
		SoundManager.PlaySound(SoundManager.instance.btnClick);
		MainMenuController.instance.CloseMenu();
        // 1.2 s outlasts MainMenuController's 1 s deactivate delay, so the main menu is gone
        // before the deck menu slides in.
        Invoke("OpenPlayMenu", 1.2f);
    }

    void OpenPlayMenu()
	{
        DeckMenuController.instance.OpenMenu();

    }

}
