/*
 * Start button of the play menu. A release over it waits 0.3 s; then deck_1_ID or an owned deck
 * launches the Nextpeer dashboard, or a faded test game when GameController.testGame is set. An
 * unowned deck asks to confirm the purchase if affordable, and otherwise offers the coin menu.
 */
using UnityEngine;

public class PlayDeckButton : MonoBehaviour {

	bool wasDown = false;

	bool isDown = false;
	
	/// <summary>
	/// Starts on the free first deck; PlayMenuController also checks ownership with this string.
	/// </summary>
	public static string currentDeck = "deck_1_ID";	

	void OnMouseDown ()
	{
        PlayMenuController.PlayMenuPlate.GetComponent<Animator>().SetBool("playDown", true);
		isDown = true;
		wasDown = true;
	}
	
	void OnMouseExit ()
	{
        PlayMenuController.PlayMenuPlate.GetComponent<Animator>().SetBool("playDown", false);
        isDown = false;
    }	
	void OnMouseEnter ()
	{
        if (wasDown)
        {
            PlayMenuController.PlayMenuPlate.GetComponent<Animator>().SetBool("playDown", true);
            isDown = true;
        }
    }
	void OnMouseUp ()
	{
        PlayMenuController.PlayMenuPlate.GetComponent<Animator>().SetBool("playDown", false);
        wasDown = false;
        isDown = false;
    }	
	void OnMouseUpAsButton ()
	{
        if (isDown)
        {
            Invoke("TriggerButton", 0.3f);
        }
    }
	void TriggerButton ()
	{
        SoundManager.PlaySound(SoundManager.instance.btnClick);
		
		Debug.Log ("STARTING GAME");
		// Game time runs at normal speed before any match starts.
		Time.timeScale = 1;
		if (currentDeck != "deck_1_ID")
		{
			// A count above 0 is treated as owned.
			if (StoreControll.GetItem(currentDeck) > 0)
			{
				if (GameController.instance.testGame == false)
				{
					Nextpeer.LaunchDashboard();
				}
				else
				{
					StartTestGame();
				}
			}
			else
			{
				if (StoreControll.CanAfford(currentDeck))
				{
					PopUps.ShowQuestion("Are you sure?", ConfirmBuy);
				}
				else
				{
					PopUps.ShowQuestion("You need more coins", GoToMoreMenu);
					SoundManager.PlaySound(SoundManager.instance.notEnoughCoins, 0, 0.5f);
				}
			}
		}
		else
		{
			if (GameController.instance.testGame == false)
			{
				Nextpeer.LaunchDashboard();
			}
			else
			{
				StartTestGame();
			} 
		}
    }

    void ConfirmBuy(object info = null)
    {
        StoreControll.BuyItem(currentDeck);
    }

    void GoToMoreMenu(object info = null)
    {
        PlayMenuController.instance.CloseMenu();
        // Waits out PlayMenuController's 0.8 s close delay before showing the coin plate.
        Invoke("OpenCoinsMenu", 0.8f);
    }
    void OpenCoinsMenu()
    {
        PlayMenuController.CoinMenuPlate.SetActive(true);
        SoundManager.PlaySound(SoundManager.instance.menuSlide, 1, 0.45f);
        SoundManager.PlaySound(SoundManager.instance.bottomButtonEffect, 1, 0.8f);
    }

	void StartTestGame()
	{
		GameObject.Find("GameController").GetComponent<Fader>().StartFade(1);
		// The fade gets 1 s before the players are set up and the game starts.
		Invoke("FadeInToGame", 1f);
	}

	void FadeInToGame()
	{
		GameController.instance.InitPlayers();
		GameController.instance.StartGame(null);
	}
}
