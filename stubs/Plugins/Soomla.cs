// Stands in for the Soomla store: a working local economy built from the IStoreAssets the game
// hands it. Balances are kept in a file in the save folder; buying with coins takes the coins and
// gives the item. A market (real-money) purchase is billing, which can't be had: it always answers
// unpaid (cancelled).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public abstract class VirtualItem
    {
        public string Name, Description, ItemId;
        protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchaseType { }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;
        public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;
        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
    }

    public class MarketItem
    {
        public string ProductId;
        public double Price;
        public string MarketPriceAndCurrency;
        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
            // Built here as a dollar amount from the asset's price; in Soomla this text comes from
            // the market's reply.
            MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
    }

    public class VirtualGood : PurchasableVirtualItem
    {
        public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    /// <summary>A good that is bought once and kept.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action OnMarketItemsRefreshStarted = delegate { };
        public static Action<string> OnMarketItemsRefreshFailed = delegate { };
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<string> OnUnexpectedErrorInStore = delegate { };
    }

    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("No item " + itemId) { }
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets assets;
        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            StoreInventory.Load();
            StoreEvents.OnSoomlaStoreInitialized();
        }

        /// <summary>
        /// Answers at once with the prices set in the assets, while the Soomla store asks the
        /// market and reports its prices later.
        /// </summary>
        public static void RefreshMarketItemsDetails()
        {
            StoreEvents.OnMarketItemsRefreshStarted();
            StoreEvents.OnMarketItemsRefreshFinished(Items().OfType<PurchasableVirtualItem>()
                .Select(i => i.PurchaseType).OfType<PurchaseWithMarket>().Select(p => p.MarketItem).ToList());
        }

        internal static IEnumerable<VirtualItem> Items() =>
            assets.GetCurrencies().Cast<VirtualItem>().Concat(assets.GetGoods()).Concat(assets.GetCurrencyPacks());
    }

    public static class StoreInventory
    {
        static Dictionary<string, string> balances;
        static string FilePath => Path.Combine(Settings.SaveFolder, "store.txt");

        internal static void Load() => balances = KeyValueFile.Read(FilePath);

        static VirtualItem Item(string itemId) =>
            SoomlaStore.Items().FirstOrDefault(i => i.ItemId == itemId) ?? throw new VirtualItemNotFoundException(itemId);

        public static int GetItemBalance(string itemId)
        {
            Item(itemId);
            return balances.TryGetValue(itemId, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
        }

        static void SetBalance(VirtualItem item, int balance)
        {
            int before = GetItemBalance(item.ItemId);
            balances[item.ItemId] = balance.ToString(CultureInfo.InvariantCulture);
            KeyValueFile.Write(FilePath, balances);
            if (item is VirtualCurrency c) StoreEvents.OnCurrencyBalanceChanged(c, balance, balance - before);
        }

        public static void GiveItem(string itemId, int amount)
        {
            VirtualItem item = Item(itemId);
            if (item is VirtualCurrencyPack pack) { GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount); return; }
            if (item is LifetimeVG) amount = Math.Min(amount, 1 - GetItemBalance(itemId));
            SetBalance(item, GetItemBalance(itemId) + amount);
        }

        static void TakeItem(string itemId, int amount) => SetBalance(Item(itemId), GetItemBalance(itemId) - amount);

        public static bool CanAfford(string itemId)
        {
            if (!(Item(itemId) is PurchasableVirtualItem item)) return false;
            return !(item.PurchaseType is PurchaseWithVirtualItem p) || GetItemBalance(p.TargetItemId) >= p.Amount;
        }

        public static void BuyItem(string itemId)
        {
            if (!(Item(itemId) is PurchasableVirtualItem item)) throw new VirtualItemNotFoundException(itemId);
            if (item.PurchaseType is PurchaseWithMarket market)
            {
                Debug.Log("Billing: purchase of " + market.MarketItem.ProductId + " not paid");
                StoreEvents.OnMarketPurchaseCancelled(item);
                return;
            }
            PurchaseWithVirtualItem price = (PurchaseWithVirtualItem)item.PurchaseType;
            // Too few coins raise OnUnexpectedErrorInStore and return in this stub, where Soomla's
            // BuyItem throws InsufficientFundsException.
            if (!CanAfford(itemId))
            {
                StoreEvents.OnUnexpectedErrorInStore("Not enough " + price.TargetItemId + " for " + itemId);
                return;
            }
            if (item is LifetimeVG && GetItemBalance(itemId) > 0) return;
            TakeItem(price.TargetItemId, price.Amount);
            GiveItem(itemId, 1);
            StoreEvents.OnItemPurchased(item, "");
        }
    }
}
