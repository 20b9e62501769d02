/*
 * Singleton for the deck menu object, which hides itself in Awake and is shown by OpenMenu.
 * CloseMenu clears the animator's shown flag, plays DeckClose and deactivates the object after 1 s
 * so the animation can finish.
 */
using UnityEngine;

public class DeckMenuController : MonoBehaviour {

	public static DeckMenuController instance;

    public bool isShown = false;
	// Use this for initialization
	void Awake () {
		instance = this;
		gameObject.SetActive(false);
	}
	
	public void OpenMenu()
	{
		isShown = true;

        gameObject.SetActive(true);

        SoundManager.PlaySound(SoundManager.instance.menuSlide, 1, 0.4f);
        SoundManager.PlaySound(SoundManager.instance.bottomButtonEffect, 1, 0.7f);
    }
	
	public void CloseMenu()
	{
        gameObject.GetComponent<Animator>().SetBool("shown", false);
        gameObject.GetComponent<Animator>().Play("Base Layer.DeckClose", 0);
        SoundManager.PlaySound(SoundManager.instance.menuSlide, 1, 0.4f);
		Invoke("DisableMenu", 1f);
	}
	
	void DisableMenu()
	{
		gameObject.SetActive(false);
	}
}
