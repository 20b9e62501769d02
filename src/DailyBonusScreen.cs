using UnityEngine;

/// <summary>
/// The daily bonus: GameController counts timeToGift down and shows COLLECT at zero; a tap then
/// gives the daily coins and starts the next countdown.
/// </summary>
public class DailyBonusScreen : MonoBehaviour
{
	public const int dailyCoins = 25;

	public System.TimeSpan timeToGift;

	void OnMouseUpAsButton()
	{
		if (timeToGift.TotalSeconds > 0)
			return;
		StoreControll.GiveCoins(dailyCoins);
		SoundManager.PlaySound(SoundManager.instance.dailyBonusBag, 1, 0);
		DailyGifts.instance.Collected();
	}
}
