using Soomla.Store;

/// <summary>
/// The store's items: the coin currency, the five decks bought once with coins at the play menu's
/// prices, and the coin packs sold on the market.
/// </summary>
public class ChickensAssets : IStoreAssets
{
	public const string coinId = "coin_currency_ID";

	static readonly int[] packCoins = { 50, 200, 500, 850, 2000, 5500, 15000 };
	static readonly double[] packPrices = { 0.99, 2.99, 4.99, 6.99, 14.99, 34.99, 99.99 };

	public int GetVersion()
	{
		return 1;
	}

	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[] { new VirtualCurrency("Coins", "", coinId) };
	}

	public VirtualGood[] GetGoods()
	{
		VirtualGood[] decks = new VirtualGood[PlayMenuController.deckPrices.Length];
		for (int i = 0; i < decks.Length; i++)
		{
			decks[i] = new LifetimeVG("Deck " + (i + 1), "", "deck_" + (i + 1) + "_ID",
				new PurchaseWithVirtualItem(coinId, PlayMenuController.deckPrices[i]));
		}
		return decks;
	}

	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		VirtualCurrencyPack[] packs = new VirtualCurrencyPack[packCoins.Length];
		for (int i = 0; i < packs.Length; i++)
		{
			packs[i] = new VirtualCurrencyPack(packCoins[i] + " Coins", "", "coins_" + packCoins[i] + "_ID", packCoins[i], coinId,
				new PurchaseWithMarket("coins_" + packCoins[i] + "_prod_id", packPrices[i]));
		}
		return packs;
	}
}
