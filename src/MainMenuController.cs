/*
 * Singleton main menu: Start hides the menu and the book and parks the more-games screen off view,
 * remembering its real position. OpenMenu shows the menu with slide sounds, playing the first
 * welcome clip only on the first open; CloseMenu clears the animator's shown flag and deactivates
 * after 1 s. While shown, Escape quits the application.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour 
{	
	
	public static MainMenuController instance;
	
	private bool firstOpen = true;

    public GameObject bookGameObject;

    public bool isShown = false;

    public GameObject moreGamesScreen;

    public GameObject moreButtonHighlight;

	public OptionsMenuController optionsScreen;

    private Vector3 moreGamesPosition;

	public SoundEffect[] welcomeAudios;

    public GameObject reportBugScreen;

	// Use this for initialization
	void Awake () 
	{		
		instance = this;
    }

    void Start()
    {
        bookGameObject.SetActive(false);
        gameObject.SetActive(false);
        moreGamesPosition = moreGamesScreen.transform.position;
        // The screen stays at x -1000 until ShowMoreGames puts it back at the saved position.
        moreGamesScreen.transform.position = new Vector3(-1000f, 0, 0);
    }

    void Update()
    {
        if (isShown)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
	
	
	public void OpenMenu (System.Object var = null)
	{
		if (firstOpen)
		{		
			firstOpen = false;
			// welcomeAudios must hold at least one clip.
			SoundManager.PlaySound(welcomeAudios[0], 1, 1.5f);			
		}

		isShown = true;

		gameObject.SetActive(true);
        
        SoundManager.PlaySound(SoundManager.instance.menuSlide, 1, 0.4f);
        SoundManager.PlaySound(SoundManager.instance.bottomButtonEffect, 1, 0.6f);
    }

    public void CloseMenu()
    {
        isShown = false;
        instance.GetComponent<Animator>().SetBool("shown", false);
        SoundManager.PlaySound(SoundManager.instance.menuSlideUp);
        Invoke("DisableMainMenu", 1.0f);
    }
    void DisableMainMenu()
    {
        instance.gameObject.SetActive(false);
    }

    public void ShowMoreGames()
    {
        moreGamesScreen.transform.position = moreGamesPosition;
        moreGamesScreen.SetActive(true);
        // The button container is put back at the same local offset on every opening.
        moreGamesScreen.GetComponent<MoreGamesScreen>().buttonContainer.transform.localPosition = new Vector3(0, -9.679108f, 0);
        moreButtonHighlight.SetActive(false);
    }
}
