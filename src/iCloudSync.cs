/*
 * On click, copies cloud values into local store state: coin balance, deck items 2 through 5, and
 * the ad-removal flag, then shows the store's black mask for about ten seconds while tournaments
 * refresh.
 */
using UnityEngine;

public class iCloudSync : MonoBehaviour
{
    void Start()
    {
    }

    void OnMouseUpAsButton()
    {
		if (JCloudData.GetInt("coin_currency_ID_CLOUD") > 0)
		{
			// Gives the difference, so local coins end equal to the cloud value, e.g. cloud 50 and
			// local 30 gives 20.
			StoreControll.GiveCoins(JCloudData.GetInt("coin_currency_ID_CLOUD") - StoreControll.GetCoins());
		}

		for (int i=2; i<=5; i++)
		{
			string itemID = "deck_" + i + "_ID";
			if (JCloudData.GetInt(itemID + "_CLOUD", 0) > 0 && StoreControll.GetItem(itemID) == 0)
			{
				StoreControll.GiveItem(itemID);
			}
		}

		GameAds.removedAds = JCloudData.GetInt("removeAds", 0) == 1;
		if (GameAds.removedAds)
		{
			GiftControl.GiftBoxGameObject.SetActive(false);
		}

		StoreControll.instance.blackMask.SetActive(true);
		DelayedCall.call(5.0f, delegate(object var) {
			GameController.instance.RefreshActiveTournaments();
			DelayedCall.call(5.0f, delegate(object var2) {
				StoreControll.instance.blackMask.SetActive(false);
			});
		});
    }
}
