using UnityEngine;

/// <summary>
/// Keeps the time of the last daily gift and sets the daily bonus countdown from it. The first
/// check, made when it is created, opens the main menu.
/// </summary>
public class DailyGifts
{
	public static DailyGifts instance;

	public static readonly System.TimeSpan giftInterval = System.TimeSpan.FromHours(24);

	public DailyGifts()
	{
		instance = this;
		CheckForGift(true);
	}

	System.DateTime LastGift()
	{
		long ticks;
		if (long.TryParse(PlayerPrefs.GetString("lastDailyGift", ""), out ticks))
			return new System.DateTime(ticks, System.DateTimeKind.Utc);
		return System.DateTime.MinValue;
	}

	public void CheckForGift(bool openMenu)
	{
		GameController game = GameController.instance;
		System.DateTime last = LastGift();
		System.TimeSpan left = System.TimeSpan.Zero;
		if (last > System.DateTime.MinValue)
			left = last + giftInterval - game.curNetworkTime.GetTime();
		if (left.TotalSeconds < 0)
			left = System.TimeSpan.Zero;

		game.DailyBonusObject.GetComponent<DailyBonusScreen>().timeToGift = left;
		game.DailyBonusObject.SetActive(true);

		if (openMenu)
			MainMenuController.instance.OpenMenu();
	}

	public void Collected()
	{
		PlayerPrefs.SetString("lastDailyGift", GameController.instance.curNetworkTime.GetTime().Ticks.ToString());
		PlayerPrefs.Save();
		CheckForGift(false);
	}
}
