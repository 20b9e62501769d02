/*
 * Options pop-up: CloseMenu clears the animator's shown flag and deactivates after 0.46 s, and
 * each toggle flips music or sound in SoundManager and shows the label matching the returned
 * state.
 */
using UnityEngine;

public class OptionsMenuController : MonoBehaviour {

	public static OptionsMenuController instance;

	public GameObject[] soundText;

	public GameObject[] musicText;

	public  Animator animController;

	public GameObject loadingScreen;

	// Use this for initialization
	void Awake () {

		instance = this;			
	}
		
	public void CloseMenu ()
	{
		animController.SetBool("shown", false);
		Invoke("DisableMenu", 0.46f);

    }
	
	void DisableMenu()
    {
		gameObject.SetActive(false);
    }

	public void ToggleMusic ()
	{
		bool state = SoundManager.ToggleMusic();

		// Index 1 shows when the state is true, index 0 when it is false.
		musicText[0].SetActive( !state);
		musicText[1].SetActive( state);
	}
	
	public void ToggleSound ()
	{
		bool state = SoundManager.ToggleSound();
		
		soundText[0].SetActive( !state);
		soundText[1].SetActive( state);
	}
}
