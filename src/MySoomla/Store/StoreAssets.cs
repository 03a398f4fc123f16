/*
 * Keeps a small store in memory and persists balances as integers in StorageProvider under each
 * item id. Initialize must run before anything else here: it rebuilds the goods and currency-pack
 * dictionaries from the asset source, takes the first currency as the coin currency and hands the
 * packs to the Purchaser. Coin changes go through VirtualCurrency.Change, which stores the new
 * balance and raises OnCurrencyBalanceChanged; other items change their stored count directly.
 * Each item holds a PurchaseType that receives the item's id in the item constructor. Market types
 * pass a market id to the Purchaser, and coin-priced types charge coins and mark the good as
 * owned.
 */
using UnityEngine;
using System.Collections.Generic;
using MySoomla.Store;
using Newtonsoft.Json;

namespace MySoomla.Store {
    /// <summary>
    /// The static hooks start as empty lambdas, so raising them needs no null check. Subscribers
    /// attach with +=.
    /// </summary>
    public class StoreEvents {
        /// <summary>
        /// Arguments are the currency, its balance after the change, and the signed delta (negative
        /// when spending).
        /// </summary>
        public static System.Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = (currency, newBalance, amountAdded) => {};
        public static System.Action<PurchasableVirtualItem, string> OnItemPurchased = (purchasableVirtualItem, payload) => {};
        public static System.Action<PurchasableVirtualItem, string, Dictionary<string,string>> OnMarketPurchase = (purchasableVirtualItem, payload, extra) => {};
    }

    public class SoomlaStore
    {
        /// <summary>
        /// This is set only after every step of Initialize has finished, so an exception partway
        /// through leaves it false.
        /// </summary>
        public static bool Initialized { get; private set; }

        private static TrafficAssets assets;

        public static Dictionary<string, VirtualGood> goodsDict;
        public static Dictionary<string, PurchasableVirtualItem> packsDict;
        public static VirtualCurrency coinsCurrency;

        /// <summary>
        /// Both dictionaries are replaced on each call, so calling it again drops earlier entries.
        /// An empty currency list throws at the index step, before the Purchaser is set up.
        /// </summary>
        public static void Initialize(TrafficAssets trafficAssets)
        {
            goodsDict = new Dictionary<string, VirtualGood>();
            packsDict = new Dictionary<string, PurchasableVirtualItem>();
            assets = trafficAssets;
            // ExtractGoods reads the assets field, so that field must be assigned first.
            ExtractGoods();
            coinsCurrency = trafficAssets.GetCurrencies()[0];
            Purchaser.Instance.InitializePurchasing(TrafficAssets.NO_ADS, trafficAssets.GetCurrencyPacks());
            Initialized = true;
        }

        static void ExtractGoods() {
            foreach (var good in assets.GetGoods()) {
                // Assigning through the indexer means a duplicate id keeps the last item instead
                // of throwing, as Add would.
                goodsDict[good.ItemId] = good;
            }

            foreach (var pack in assets.GetCurrencyPacks()) {
                packsDict[pack.ItemId] = pack;
            }
        }
    }

    public class StoreInfo {
        /// <summary>
        /// Only goodsDict is searched. A currency-pack id or an unknown id throws
        /// KeyNotFoundException.
        /// </summary>
        public static PurchasableVirtualItem GetPurchasableItemWithProductId(string carInfoStoreId) {
            return SoomlaStore.goodsDict[carInfoStoreId];
        }

        /// <summary>
        /// A good takes precedence over a pack with the same id. An id found in neither dictionary
        /// throws from packsDict.
        /// </summary>
        public static PurchasableVirtualItem GetItemByItemId(string itemId) {
            if (SoomlaStore.goodsDict.ContainsKey(itemId)) {
                return SoomlaStore.goodsDict[itemId];
            }
            return SoomlaStore.packsDict[itemId];
        }
    }

    public class StoreInventory {
        /// <summary>
        /// The coin id is routed through the currency so that the balance event fires. Any other id
        /// is added straight to its stored count with no event. For example, a stored 3 with amount
        /// 2 becomes 5, and a negative amount subtracts.
        /// </summary>
        public static void GiveItem(string itemId, int amount) {
            if (itemId == SoomlaStore.coinsCurrency.ItemId) {
                SoomlaStore.coinsCurrency.Change(amount);
            } else {
                int curValue = StorageProvider.GetInt(itemId, 0);
                StorageProvider.SetInt(itemId, curValue + amount);
            }
        }

        /// <summary>
        /// Returns the raw stored count, or 0 if the id is unset. This also works for coins,
        /// because the currency stores its balance under its own ItemId.
        /// </summary>
        public static int GetItemBalance(string itemId) {
            return StorageProvider.GetInt(itemId, 0);
        }

        public static void TakeItem(string itemId, int amount) {
            // As GiveItem: coins go through the currency. No lower bound; taking more than is held
            // leaves a negative count.
            GiveItem(itemId, -amount);
        }

        /// <summary>
        /// Only goods can be bought here. The item's PurchaseType decides the flow: a market type
        /// starts a store purchase, and a coin type pays immediately.
        /// </summary>
        public static void BuyItem(string itemId, string payload = "")
        {
            var item = SoomlaStore.goodsDict[itemId];
            item.PurchaseType.Buy(payload);
        }
    }

    public class MarketItem
    {
        public float Price;
        private string _marketPrice;
        private string marketId;

        public MarketItem(string marketId)
        {
            this.marketId = marketId;
            _marketPrice = string.Empty;
        }

        /// <summary>
        /// The price is fetched from the Purchaser on first read and then cached. An empty result
        /// counts as not yet fetched, so the next read asks again.
        /// </summary>
        public string MarketPriceAndCurrency
        {
            get
            {
                if (_marketPrice == string.Empty)
                    _marketPrice = Purchaser.GetPrice(marketId);
                return _marketPrice;
            }
        }

    }
    /// <summary>
    /// Buy passes only the market id to the Purchaser and ignores the payload. GetPrice returns the
    /// configured number, not the localized text from MarketItem.
    /// </summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public double price;
        public MarketItem MarketItem;
        public string marketId;

        public PurchaseWithMarket(string marketId, double price)
        {
            this.price = price;
            this.marketId = marketId;
            this.MarketItem = new MarketItem(marketId);
        }

        public override void Buy(string payload) {
            Purchaser.BuyProductID(marketId);
        }
        public override string GetPrice() {
            // double.ToString follows the current culture, so 0.99 can render as "0,99".
            return price.ToString();
        }
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        private string TargetItemId;
        private int Amount;

        public PurchaseWithVirtualItem (string targetItemId, int amount) {
            TargetItemId = targetItemId;
            Amount = amount;
        }

        /// <summary>
        /// Coins are deducted without a balance check, so a balance of 30 with Amount 50 leaves
        /// -20. The item's stored count is then set to 1 rather than incremented. The event looks
        /// the item up in goodsDict, so the item must be a good.
        /// </summary>
        public override void Buy(string payload) {
            Debug.LogFormat("Buying {0}  for {1}", itemId, Amount);
            SoomlaStore.coinsCurrency.Change(-Amount);
            StorageProvider.SetInt(itemId, 1);
            StoreEvents.OnItemPurchased(SoomlaStore.goodsDict[itemId], payload);
        }

        public override string GetPrice() {
            return Amount.ToString();
        }
    }

    public abstract class PurchaseType
    {
        /// <summary>
        /// This is filled in by the PurchasableVirtualItem constructor, not by the subclasses.
        /// </summary>
        public string itemId;
        public abstract void Buy(string payload);
        public abstract string GetPrice();
    }

    public class EquippableVG : LifetimeVG
    {
        public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
        : base(name, description, itemId, purchaseType)
            { }

        public enum EquippingModel { CATEGORY }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name,  string description, string itemId, PurchaseType purchaseType)
        : base(name, description, itemId, purchaseType)
            { }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    /// <summary>
    /// The balance lives in StorageProvider under ItemId, so StoreInventory.GetItemBalance with the
    /// same id reads the same number.
    /// </summary>
    public class VirtualCurrency
    {
        public string ID;
        public string ItemId;

        public VirtualCurrency(string name, string description, string itemId)
        {
            ID = itemId;
            ItemId = itemId;
        }

        public int GetBalance()
        {
            return StorageProvider.GetInt(ItemId, 0);
        }

        /// <summary>
        /// Reads the balance, adds the delta, writes it back, then reports the result. For example,
        /// 100 with a delta of -30 stores 70 and raises the event with (this, 70, -30).
        /// </summary>
        public void Change(int delta)    
        {
            int currentBalance = GetBalance();
            int newBalance = currentBalance + delta;
            StorageProvider.SetInt(ItemId, newBalance);

            StoreEvents.OnCurrencyBalanceChanged(this, newBalance, delta);
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        int CurrencyAmount;
        string CurrencyItemId;

        public VirtualCurrencyPack(string name,  string description, string itemId, int currencyAmount, string currencyItemId, PurchaseWithMarket purchaseType)
        : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        /// <summary>
        /// Credits CurrencyAmount to the coin currency chosen at Initialize.
        /// </summary>
        public override void Grant()
        {
            SoomlaStore.coinsCurrency.Change(CurrencyAmount);
        }
    }

    public abstract class PurchasableVirtualItem
    {
        public string ItemId;
        public string Name;
        public string Description;

        public PurchaseType PurchaseType;

        /// <summary>
        /// The item id is written into the PurchaseType, so one PurchaseType shared by two items
        /// keeps the id of the item constructed last. A null purchaseType throws here.
        /// </summary>
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
            PurchaseType = purchaseType;
            PurchaseType.itemId = itemId;
        }

        /// <summary>
        /// Marks the item as held by storing 1; the amount argument does not change the stored
        /// value.
        /// </summary>
        public void Give(int amount)
        {
            StorageProvider.SetInt(ItemId, 1);
        }

        public string ID
        {
            get
            {
                return ItemId;
            }
        }

        public void Buy(string payload) {
            PurchaseType.Buy(payload);
        }

        /// <summary>
        /// The cast throws InvalidCastException for coin-priced items, so call this only on items
        /// bought through the market.
        /// </summary>
        public string GetMarketId() {
            return ((PurchaseWithMarket)PurchaseType).marketId;
        }

        public abstract void Grant();
    }

    public class VirtualGood : PurchasableVirtualItem
    {
       public VirtualGood (string name,  string description, string itemId, PurchaseType purchaseType)
       : base(name, description, itemId, purchaseType) {}

        /// <summary>
        /// A good is granted by adding one to its stored count through GiveItem.
        /// </summary>
        public override void Grant()
        {
            StoreInventory.GiveItem(ItemId, 1);
        }
    }
}
