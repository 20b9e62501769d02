using UnityEngine;

/// <summary>
/// Counts the matches played and shows the rate box after every gamesBeforeShow of them until the
/// player has tapped it; a tap opens the game's store page and hides the box.
/// </summary>
public class RateBoxController : MonoBehaviour
{
	public int gamesBeforeShow = 3;

	public void DidPlayGame()
	{
		int played = PlayerPrefs.GetInt("gamesPlayed", 0) + 1;
		PlayerPrefs.SetInt("gamesPlayed", played);
		PlayerPrefs.Save();
		if (played % gamesBeforeShow == 0 && PlayerPrefs.GetInt("rated", 0) == 0)
			gameObject.SetActive(true);
	}

	void OnMouseUpAsButton()
	{
		PlayerPrefs.SetInt("rated", 1);
		PlayerPrefs.Save();
		Application.OpenURL(MoreGamesScreen.StoreLink(GameAds.gameID));
		gameObject.SetActive(false);
	}
}
