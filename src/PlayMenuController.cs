/*
 * Play menu singleton; it also publishes the play and coin menu plates for the buttons to drive.
 * OpenMenu and RefreshDeckGlow show the card image for currentDeckIdx with a bought or not-bought
 * marker, and set the plate animator's deckBought flag from store ownership of
 * PlayDeckButton.currentDeck. Deck 0 always counts as bought. CloseMenu clears the shown flag and
 * deactivates after 0.8 s. Escape while shown closes the menu and reopens the main menu after the
 * same delay.
 */
using UnityEngine;

public class PlayMenuController : MonoBehaviour {

	public static GameObject PlayMenuPlate;

	public static GameObject CoinMenuPlate;

	public static PlayMenuController instance = null;

    public bool isShown = false;


	void Awake()
	{
		// Lookups run in Awake because GameObject.Find only finds active objects; Start
		// deactivates them afterwards.
		PlayMenuPlate = GameObject.Find ("PlayMenu_New");
		CoinMenuPlate = GameObject.Find ("MoreCoinsMenu");
		instance = this;
	}

	void Start ()
	{
        activeTournamentIds = new string[2];
        activeTournamentIds[0] = string.Empty;
        activeTournamentIds[1] = string.Empty;
        gameObject.SetActive(false);
		CoinMenuPlate.SetActive(false);
	}

	/// <summary>
	/// Index of the chosen deck, shared across instances; it indexes deckCardImages, deckBought and
	/// deckNotBought.
	/// </summary>
	public static int currentDeckIdx;

	public GameObject typeIconSelector;
	public GameObject curSelectedText;
	public MeshRenderer typeIconTexture;
	public GameObject deckGlow;
	public GameObject playGlow;

	public GameObject[] deckCardImages;
	public TextMesh[] deckCoins;
	public static int[] deckPrices  = new int[5] {0, 50, 250, 1250, 3250};
	public GameObject[] deckBought;
	public GameObject[] deckNotBought;

	public Vector3[] glowPositions;

	public static string[] activeTournamentIds;

	public void OpenMenu()
	{		
        isShown = true;

        gameObject.SetActive(true);
		
		PlayMenuPlate.GetComponent<Animator>().SetBool("shown", true);
		PlayMenuPlate.GetComponent<Animator>().SetInteger("deck", currentDeckIdx);
		SoundManager.PlaySound(SoundManager.instance.menuSlide, 1, 0.4f);
		SoundManager.PlaySound(SoundManager.instance.bottomButtonEffect, 1, 0.7f);
        SoundManager.PlaySound(SoundManager.instance.deckSlide, 1, 1f);
		
		// deckBought and deckNotBought must be at least as long as deckCardImages, and
		// currentDeckIdx must be within range.
		for (int i=0; i < deckCardImages.Length; i++)
		{
			deckCardImages[i].SetActive(false);
			deckBought[i].SetActive(false);
			deckNotBought[i].SetActive(false);
		}
		deckCardImages[currentDeckIdx].SetActive(true);
		// Ownership is looked up by PlayDeckButton.currentDeck, so it must name the same deck as
		// currentDeckIdx; ChooseDeckButton sets both.
		if (currentDeckIdx == 0 || StoreControll.GetItem(PlayDeckButton.currentDeck) > 0)
		{
			deckBought[currentDeckIdx].SetActive(true);
			PlayMenuPlate.GetComponent<Animator>().SetBool("deckBought", true);
		}
		else
		{
			deckNotBought[currentDeckIdx].SetActive(true);
			PlayMenuPlate.GetComponent<Animator>().SetBool("deckBought", false);
		}
	}

    void PlayDeckSlide()
    {
        SoundManager.PlaySound(SoundManager.instance.deckSlide);
    }
    void Update()
    {
        if (isShown)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseMenu();
                DelayedCall.call(0.8f, MainMenuController.instance.OpenMenu);
            }
        }
    }

	public void RefreshDeckGlow (int curDeck, GameObject button)
	{
		// Reparenting keeps the old local offset, so the glow sits at the same spot relative to
		// the new button.
		Vector3 glowPos = deckGlow.transform.localPosition;
		deckGlow.transform.parent = button.transform;
		deckGlow.transform.localPosition = glowPos;
		currentDeckIdx = curDeck;
				
		for (int i=0; i < deckCardImages.Length; i++)
		{
			deckCardImages[i].SetActive(false);
			deckBought[i].SetActive(false);
			deckNotBought[i].SetActive(false);
		}
		deckCardImages[currentDeckIdx].SetActive(true);
		if (currentDeckIdx == 0 || StoreControll.GetItem(PlayDeckButton.currentDeck) > 0)
		{
			deckBought[currentDeckIdx].SetActive(true);
			PlayMenuPlate.GetComponent<Animator>().SetBool("deckBought", true);
		}
		else
		{
			deckNotBought[currentDeckIdx].SetActive(true);
			PlayMenuPlate.GetComponent<Animator>().SetBool("deckBought", false);
		}
	}

	public void CloseMenu ()
	{
		PlayMenuPlate.GetComponent<Animator>().SetBool("shown", false);
        SoundManager.PlaySound(SoundManager.instance.menuSlideUp);
        isShown = false;
		// OpenMenu sets deck back to currentDeckIdx, so the 5 set here lasts only while the menu
		// is closed.
		PlayMenuPlate.GetComponent<Animator>().SetInteger("deck", 5);
        Invoke("ClosePlayMenu", 0.8f);
    }
    void ClosePlayMenu()
    {
        gameObject.SetActive(false);
    }
}
