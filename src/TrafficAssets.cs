/*
 * Defines the Soomla store catalogue: one coin currency, three coin packs sold for real money, a
 * lifetime no-ads good, eight town goods, and one equippable good per car read from the CarArray
 * asset. The constructor loads the cars, builds their goods and the AllCars category, and stores
 * the first car's id in a static field, so FirstCarId and carCategory are set only after an
 * instance exists. GetGoods lays goods out as cars, then towns, then no-ads. hasNoAds reads the
 * no-ads balance to gate interstitials.
 */
using MySoomla.Store;
using System.Collections.Generic;
using UnityEngine;

public class TrafficAssets : IStoreAssets
{
    //virtual currency
    public static VirtualCurrency COIN_CURRENCY =
            new VirtualCurrency("Coin", "Coin currency", "coin_currency_ID");

    //currency packs
    public static VirtualCurrencyPack COIN_PACK_3K = new VirtualCurrencyPack(
            "3000 Coins", // name
            "Get 3000 Coins!", // description
            "coins_3k2_ID", // item id
            3000, // number of currencies in the pack
            "coin_currency_ID", // the currency associated with this pack
            new PurchaseWithMarket("coins_3k2_prod_id", 0.99)
    );

    public static VirtualCurrencyPack COIN_PACK_9K = new VirtualCurrencyPack(
            "9000 Coins", // name
            "Get 9000 Coins!", // description
            "coins_9k2_ID", // item id
            9000, // number of currencies in the pack
            "coin_currency_ID", // the currency associated with this pack
            new PurchaseWithMarket("coins_9k2_prod_id", 1.99)
    );

    public static VirtualCurrencyPack COIN_PACK_50K = new VirtualCurrencyPack(
            "50000 Coins", // name
            "Get 50000 Coins!", // description
            "coins_50k2_ID", // item id
            50000, // number of currencies in the pack
            "coin_currency_ID", // the currency associated with this pack
            new PurchaseWithMarket("coins_50k2_prod_id", 9.99)
    );

    //google noads
	public static VirtualGood NO_ADS = new LifetimeVG(
            "No Ads", // name
            "No More Ads!", // description
            "no_ads_ID", // item id
            new PurchaseWithMarket("no_ads_prod_id", 1.99)
    );

    //virtual goods

    public static VirtualGood GreenTown = new LifetimeVG(
        "GreenTown",                                              // name
        "SUMMER IS JUST THE START",                                     // description
        "green_town_ID",                                        // item id
        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 0)
    );

    /// <summary>
    /// Priced at 500 coins, while towns priced at 0 cost nothing.
    /// </summary>
    public static VirtualGood WhiteTown = new LifetimeVG(
        "WhiteTown",                                              // name
        "WINTER IS COMING",                                     // description
        "white_town_ID",                                        // item id
        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 500)
    );

    public static VirtualGood YellowTown = new LifetimeVG(
        "YellowTown",                                              // name
        "OPEN THE BEACH SEASON",                                     // description
        "dessert_town_ID",                                        // item id
        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 500)
    );

    public static VirtualGood WrongTown = new LifetimeVG(
        "WrongTown",                                              // name
        "WRONG TURN",                                     // description
        "wrong_town_ID",                                        // item id
        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 0)
    );

    public static VirtualGood DoubleTown = new LifetimeVG(
        "DoubleTown",                                              // name
        "TWO WAY",                                     // description
        "double_town_ID",                                        // item id
        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 0)
    );

    public static VirtualGood HolidayTown = new LifetimeVG(
        "HolidayTown",                                              // name
        "HOLIDAY TOWN",                                     // description
        "holiday_town_ID",                                        // item id
        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 0)
    );

    public static VirtualGood FactoryTown = new LifetimeVG(
        "FactoryTown",                                              // name
        "FACTORY TOWN",                                     // description
        "factory_town_ID",                                        // item id
        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 0)
    );

    public static VirtualGood ContrastTown = new LifetimeVG(
        "ContrastTown",                                              // name
        "CONTRAST TOWN",                                     // description
        "contast_town_ID",                                        // item id
        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 0)
    );

    /// <summary>
    /// Built once per instance in the constructor; GetGoods and CreateCarCategory read from it.
    /// </summary>
    private VirtualGood[] carGoods;

    /// <summary>
    /// Static, but rebuilt by every constructor call, so GetCategories returns whichever category
    /// was built last.
    /// </summary>
    public static VirtualCategory carCategory;

    /// <summary>
    /// Id of the first entry in the car asset list. SoomlaInit grants this car on first run.
    /// </summary>
    public static string FirstCarId;

    /// <summary>
    /// Must match the number of slots GetTowns fills, because GetGoods sizes its array and places
    /// no-ads with this count.
    /// </summary>
    private const int townCount = 8;

    private CarInfo[] carInfoArray;
    public TrafficAssets()
    {
        carInfoArray = Resources.Load<CarList>("CarArray").carArray;

        carGoods = CreateCarArr();
        carCategory = CreateCarCategory();
        // An empty car list makes carGoods[0] throw here.
        FirstCarId = carGoods[0].ID;
    }

    public int GetVersion()
    {
        // Returned to the store as the version number of this asset set.
        return 19;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { COIN_CURRENCY};
    }

    public VirtualGood[] GetGoods()
    {
        int carCount = carGoods.Length;
        // Example: 5 cars give 5 + 8 + 1 = 14 slots, with cars at indexes 0–4, towns at 5–12 and
        // no-ads at 13.
        VirtualGood[] goods = new VirtualGood[carCount + townCount + 1]; 

        int i;
        for (i = 0; i < carCount; i++)
        {
            goods[i] = carGoods[i];
        }

        var towns = GetTowns();
        for(int j = 0; j < towns.Length; j++)
        {
            goods[carCount + j] = towns[j];
        }
        goods[carCount + townCount] = NO_ADS;

        return goods;
    }

    private VirtualGood[] CreateCarArr()
    {
        VirtualGood[] carGoodsArr = new VirtualGood[carInfoArray.Length];

        CarInfo carInfo;

        for (int i = 0; i < carInfoArray.Length; i++)
        {
            carInfo = carInfoArray[i];
            // Each car's name, description, store id, price and currency come from its CarInfo
            // asset, in list order.
            carGoodsArr[i] = CreateCar(carInfo.Name, carInfo.Discr, carInfo.storeId, carInfo.cost, carInfo.currency);
        }

        return carGoodsArr;
    }

    public static VirtualGood[] GetTowns()
    {
        // A new array is built on each call, but the town goods in it are the shared static
        // instances.
        VirtualGood[] towns = new VirtualGood[townCount];
        towns[0] = GreenTown;
        towns[1] = WhiteTown;
        towns[2] = YellowTown;
        towns[3] = WrongTown;
        towns[4] = DoubleTown;
        towns[5] = HolidayTown;
        towns[6] = FactoryTown;
        towns[7] = ContrastTown;
        return towns;
    }

    private VirtualGood CreateCar(string name, string discr, string id, int cost, Currency currency)
    {
        // Coin cars cost cost coins. Money cars are sold on the market, and any other currency
        // makes the car free.
        VirtualGood equippableVG = null;
        if (currency == Currency.Coin)
        {
            equippableVG = new EquippableVG(
                        EquippableVG.EquippingModel.CATEGORY, // equipping model
                        name, // name
                        discr, // description
                        id, // item id
                        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, cost)
            );
        }
        else if (currency == Currency.Money)
        {
            // The store id is also used as the market product id, and the integer cost becomes the
            // market price, so 2 means 2.0.
            equippableVG = new EquippableVG(
                        EquippableVG.EquippingModel.CATEGORY, // equipping model
                        name, // name
                        discr, // description
                        id, // item id
                        new PurchaseWithMarket(id, cost)
            );
        }
        else
        {
            equippableVG = new EquippableVG(
                        EquippableVG.EquippingModel.CATEGORY, // equipping model
                        name, // name
                        discr, // description
                        id, // item id
                        new PurchaseWithVirtualItem(COIN_CURRENCY.ID, 0)
            );
        }

        return equippableVG;
    }

    public static bool hasNoAds()
    {
        // Any positive balance of the no-ads good counts as purchased.
        return StoreInventory.GetItemBalance(NO_ADS.ItemId) > 0;
    }

    public VirtualCurrencyPack[] GetCurrencyPacks() {
        // Coin packs are listed in ascending size.
        return new VirtualCurrencyPack[] {
            COIN_PACK_3K, COIN_PACK_9K, COIN_PACK_50K
        };
    }

    public VirtualCategory[] GetCategories() {
        // Only the car category is returned, so towns and no-ads belong to no category.
        return new VirtualCategory[] {
            carCategory,
        };
    }

    public VirtualCategory CreateCarCategory()
    {
        // The category lists car ids in the same order as the car asset list.
        var goodIds = new List<string>();
        for (int i = 0; i < carGoods.Length; i++)
        {
            goodIds.Add(carGoods[i].ID);
        }

        return
            new VirtualCategory(
                "AllCars",
                goodIds
            );
    }
}
