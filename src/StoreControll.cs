/*
 * Wraps the Soomla store. Static helpers give, count and buy items through StoreInventory, and one
 * persistent instance owns the mask and the store event handlers. StartStore subscribes the
 * handlers and initializes the store on its first call. Later calls only refresh the coin labels
 * and the market prices. Handlers copy the coin balance, bought items and ad removal into
 * JCloudData keys ending in _CLOUD and call GPGSController.SaveGameData, and WaitForCloud reads
 * the coin key back once the store is ready.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

public class StoreControll : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene changes. Once true, StartStore takes its refresh path and never
    /// subscribes the handlers again; subscribing twice would run each handler twice per event.
    /// </summary>
    public static bool isStoreInitialized = false;

    public GameObject soundManager;

    /// <summary>
    /// Shown by BuyItem for coin items, and hidden by the market purchase, cancel and error
    /// handlers and at the end of StartStore.
    /// </summary>
    public GameObject blackMask;

    /// <summary>
    /// Never read or written.
    /// </summary>
    private static Dictionary<string, int> kv;

    #region Questing
    /// <summary>
    /// Set in Start. BuyItem and the handlers reach blackMask through it, so Start must run before
    /// a coin purchase.
    /// </summary>
    public static StoreControll instance = null;
    #endregion

    private void Start()
    {
        #region Questing
        instance = this;
        #endregion

        DontDestroyOnLoad(gameObject);
        
        Application.LoadLevel(2);
    }

    public static void GiveCoins(int val)
    {
        StoreInventory.GiveItem("coin_currency_ID", val);
    }

    public static int GetCoins()
    {
        return StoreInventory.GetItemBalance("coin_currency_ID");
    }


    /// <summary>
    /// For an item ID containing "coin", the mask goes up before the purchase. It stays up until
    /// onMarketPurchase, onMarketPurchaseCancelled or onUnexpectedErrorInStore hides it.
    /// </summary>
    public static void BuyItem(string item_id)
    {
        if (item_id.Contains("coin"))
        {
            instance.blackMask.SetActive(true);
        }
        StoreInventory.BuyItem(item_id);
    }

    public static bool CanAfford(string item_id)
    {
        return StoreInventory.CanAfford(item_id);
    }

    public static void GiveItem(string item_id)
    {
        StoreInventory.GiveItem(item_id, 1);
    }

    public static int GetItem(string item_id)
    {
        return StoreInventory.GetItemBalance(item_id);
    }

    public void StartStore()
    {
        // Later calls skip setup: they rewrite the labels, call HasCloudConnection, fetch market
        // details again (which onMarketItemsRefreshFinished receives) and hide the mask.
        if (isStoreInitialized)
        {
            // Each plate has a Coins_Num text and a Coins_NumShadow child, and both get the same
            // number.
            if (PlayMenuController.PlayMenuPlate != null)
            {
                PlayMenuController.PlayMenuPlate.transform.FindChild("Coins_Num").GetComponent<TextMesh>().text = StoreControll.GetCoins().ToString();
                PlayMenuController.PlayMenuPlate.transform.FindChild("Coins_Num").FindChild("Coins_NumShadow").GetComponent<TextMesh>().text = StoreControll.GetCoins().ToString();

                PlayMenuController.CoinMenuPlate.transform.FindChild("Coins_Num").GetComponent<TextMesh>().text = StoreControll.GetCoins().ToString();
                PlayMenuController.CoinMenuPlate.transform.FindChild("Coins_Num").FindChild("Coins_NumShadow").GetComponent<TextMesh>().text = StoreControll.GetCoins().ToString();
            }

            GameController.instance.HasCloudConnection();

            // Fetch from market again
            SoomlaStore.RefreshMarketItemsDetails();

            blackMask.SetActive(false);
            return;
        }
        // Set before subscribing, so a second call made while the store is still starting takes
        // the refresh path.
        isStoreInitialized = true;

        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        StoreEvents.OnMarketItemsRefreshStarted += onMarketItemsRefreshStarted;
        StoreEvents.OnMarketItemsRefreshFailed += onMarketItemsRefreshFailed;
        StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
        StoreEvents.OnItemPurchased += onItemPurchased;
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;

        // When the store raises its initialized event, onSoomlaStoreInitialized does the label
        // update, the cloud check and the first market refresh.
        SoomlaStore.Initialize(new ChickensAssets());
        blackMask.SetActive(false);
    }

    /// <summary>
    /// Polls every 0.1 seconds for about three seconds. If data is there and the cloud coin count
    /// is positive, the difference is given: cloud 120 and local 80 gives 40, so the balance
    /// becomes 120. A cloud value of 0, or a missing key, which reads as 0, leaves the balance
    /// alone. The key is the one onCurrencyBalanceChanged writes.
    /// </summary>
    System.Collections.IEnumerator WaitForCloud()
    {
        float timeOut = 0.0f;
        while (!JCloudData.PollCloudDataAvailability() && (timeOut < 3.0f))
        {
            yield return new WaitForSeconds(0.1f);
            timeOut += 0.1f;
        }

        Debug.Log("CLOUD INFO COMES AFTER "+timeOut);

        if (JCloudData.PollCloudDataAvailability())
        {
            Debug.Log("Cloud data available");
            Debug.Log("Cloud data for coins: " + JCloudData.GetInt("coin_currency_ID_CLOUD", 0));
            if (JCloudData.GetInt("coin_currency_ID_CLOUD", 0) > 0)
            {
                GiveCoins(JCloudData.GetInt("coin_currency_ID_CLOUD", 0)-GetCoins());
                Debug.Log("FOUND CLOUD DATA, MAKING COINS TO THAT");
            }
        }
        else 
        {
            Debug.Log("Cloud data NOT available");
        }

        GameController.instance.HasCloudConnection();
    }

    void onSoomlaStoreInitialized()
    {
        if (PlayMenuController.PlayMenuPlate != null)
        {
            PlayMenuController.PlayMenuPlate.transform.FindChild("Coins_Num").GetComponent<TextMesh>().text = StoreControll.GetCoins().ToString();
            PlayMenuController.PlayMenuPlate.transform.FindChild("Coins_Num").FindChild("Coins_NumShadow").GetComponent<TextMesh>().text = StoreControll.GetCoins().ToString();

            PlayMenuController.CoinMenuPlate.transform.FindChild("Coins_Num").GetComponent<TextMesh>().text = StoreControll.GetCoins().ToString();
            PlayMenuController.CoinMenuPlate.transform.FindChild("Coins_Num").FindChild("Coins_NumShadow").GetComponent<TextMesh>().text = StoreControll.GetCoins().ToString();
        }

        GPGSController.Init();
        Debug.Log("IS ANDROID");

        StartCoroutine(WaitForCloud());



        SoomlaStore.RefreshMarketItemsDetails();

    }

    public void onMarketItemsRefreshStarted()
    {
        Debug.Log("Starting market item refresh");
    }

    public void onMarketItemsRefreshFailed(string info)
    {
        Debug.Log("Failed market item refresh, " + info);
    }

    /// <summary>
    /// Fills seven slots, indexes 0 to 6 for the packs from 50 to 15000 coins. Unlisted product IDs
    /// are ignored, and a pack the market did not return stays null in the array passed to
    /// SetPrices.
    /// </summary>
    public void onMarketItemsRefreshFinished(List<MarketItem> items)
    {
        Debug.Log("Market REFRESH");

        string[] allPrices = new string[7];

        for (int i = 0; i < items.Count; i++)
        {
            MarketItem mi = items[i];
            switch (mi.ProductId)
            {
                case "coins_50_prod_id":
                    allPrices[0] = mi.MarketPriceAndCurrency;
                    break;
                case "coins_200_prod_id":
                    allPrices[1] = mi.MarketPriceAndCurrency;
                    break;
                case "coins_500_prod_id":
                    allPrices[2] = mi.MarketPriceAndCurrency;
                    break;
                case "coins_850_prod_id":
                    allPrices[3] = mi.MarketPriceAndCurrency;
                    break;
                case "coins_2000_prod_id":
                    allPrices[4] = mi.MarketPriceAndCurrency;
                    break;
                case "coins_5500_prod_id":
                    allPrices[5] = mi.MarketPriceAndCurrency;
                    break;
                case "coins_15000_prod_id":
                    allPrices[6] = mi.MarketPriceAndCurrency;
                    break;
            }
        }

        MoreCoinsController.instance.SetPrices(allPrices);
    }

    /// <summary>
    /// Only the coin currency updates the labels and the cloud copy. The balance goes to
    /// coin_currency_ID_CLOUD, the key WaitForCloud reads.
    /// </summary>
    public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        Debug.Log(virtualCurrency.Name + ": " + balance);
        if (virtualCurrency.ItemId == "coin_currency_ID")
        {
            if (PlayMenuController.PlayMenuPlate != null)
            {
                PlayMenuController.PlayMenuPlate.transform.FindChild("Coins_Num").GetComponent<TextMesh>().text = balance.ToString();
                PlayMenuController.PlayMenuPlate.transform.FindChild("Coins_Num").FindChild("Coins_NumShadow").GetComponent<TextMesh>().text = balance.ToString();

                PlayMenuController.CoinMenuPlate.transform.FindChild("Coins_Num").GetComponent<TextMesh>().text = balance.ToString();
                PlayMenuController.CoinMenuPlate.transform.FindChild("Coins_Num").FindChild("Coins_NumShadow").GetComponent<TextMesh>().text = balance.ToString();
            }

            Debug.Log(virtualCurrency.ItemId + " is getting updated");
            JCloudData.SetInt(virtualCurrency.ItemId + "_CLOUD", balance);
            JCloudData.Save();
            Debug.Log(virtualCurrency.ItemId + " is getting saved to cloud in key: " + virtualCurrency.ItemId + "_CLOUD");

            GPGSController.SaveGameData();
        }
    }

    /// <summary>
    /// Every completed market purchase, whatever the item, hides the mask, plays the sound, sets
    /// GameAds.removedAds and stores removeAds = 1.
    /// </summary>
    void onMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        instance.blackMask.SetActive(false);

        SoundManager.PlaySound(SoundManager.instance.purchaseComplete, 0f, 0f);

        GameAds.removedAds = true;

        JCloudData.SetInt("removeAds", 1);
        JCloudData.Save();

        GPGSController.SaveGameData();
    }

    void onMarketPurchaseCancelled(PurchasableVirtualItem item)
    {
        instance.blackMask.SetActive(false);
    }

    void onUnexpectedErrorInStore(string error) 
    {
        instance.blackMask.SetActive(false);
        Debug.Log("ERROR IN STORE: " + error);
    }

    /// <summary>
    /// If the bought item is the deck selected in PlayDeckButton, that deck's bought object
    /// replaces its not-bought one, and the plate's deckBought flag is set.
    /// </summary>
    void onItemPurchased(PurchasableVirtualItem item, string payload)
    {
        if (item.ItemId == PlayDeckButton.currentDeck)
        {
            PlayMenuController.instance.deckBought[PlayMenuController.currentDeckIdx].SetActive(true);
            PlayMenuController.instance.deckNotBought[PlayMenuController.currentDeckIdx].SetActive(false);
            PlayMenuController.PlayMenuPlate.GetComponent<Animator>().SetBool("deckBought", true);
        }

        // Buying a deck also grants each lower deck with a balance of 0 and marks it in the cloud.
        // With currentDeckIdx 4 it checks deck_4_ID, deck_3_ID and deck_2_ID. The loop ends at i =
        // 2, so deck_1_ID is never granted here.
        if (item.ItemId.Contains("deck") && (PlayMenuController.currentDeckIdx>0))
        {
            for (int i = PlayMenuController.currentDeckIdx; i>1; i--)
            {
                string searchedDeck = "deck_" + i.ToString() + "_ID";
                if (GetItem(searchedDeck) == 0)
                {
                    GiveItem(searchedDeck);
                    JCloudData.SetInt(searchedDeck + "_CLOUD", 1);
                    JCloudData.Save();
                    Debug.Log(searchedDeck + " is getting saved to cloud in key: " + searchedDeck + "_CLOUD");

                }
            }
        }


        // Invoke looks up the method by name after one second, so renaming RefreshTournaments
        // would silently stop the call.
        Invoke("RefreshTournaments",1.0f);

        JCloudData.SetInt(item.ItemId + "_CLOUD", 1);
        JCloudData.Save();
        Debug.Log(item.ItemId + " is getting saved to cloud in key: " + item.ItemId + "_CLOUD");

        SoundManager.PlaySound(SoundManager.instance.deckPurchase, 0f, 0f);

        GPGSController.SaveGameData();
    }

    void RefreshTournaments()
    {
        GameController.instance.RefreshActiveTournaments();
    }
}
