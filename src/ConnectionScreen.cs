/*
 * The connection screen: a tap while an update is pending opens the game's store page, and a tap
 * after a failed connection check tries again.
 */
using UnityEngine;

public class ConnectionScreen : MonoBehaviour {

	void OnMouseUpAsButton ()
	{
		if (GameController.shouldUpdate)
		{
			Application.OpenURL(MoreGamesScreen.StoreLink(GameAds.gameID));
		}
		else if (!GameController.hasConnection)
		{
			GameController.hasConnection = true;
			GameController.CheckForConnection(DailyGifts.instance != null);
		}
	}
}
