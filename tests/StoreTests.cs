using System;
using System.Collections.Generic;
using MySoomla.Store;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
    [Fact]
    public void GiveItem_CoinsGoThroughCurrency_OtherItemsCountUp()
    {
        InitStore();
        var balances = new List<int>();
        Action<VirtualCurrency, int, int> heard = (c, balance, added) => balances.Add(balance);
        StoreEvents.OnCurrencyBalanceChanged += heard;
        StoreInventory.GiveItem(Coins, 50);
        StoreInventory.GiveItem(Coins, 20);
        StoreInventory.GiveItem("car_coin", 1);
        StoreInventory.GiveItem("car_coin", 1);
        StoreInventory.TakeItem("car_coin", 1);
        StoreEvents.OnCurrencyBalanceChanged -= heard;
        Assert.Equal(new[] { 50, 70 }, balances);
        Assert.Equal(1, StoreInventory.GetItemBalance("car_coin"));
    }

    [Fact]
    public void CoinPurchase_SpendsPriceAndOwnsItem()
    {
        InitStore();
        StoreInventory.GiveItem(Coins, 1000);
        string bought = null, payload = null;
        Action<PurchasableVirtualItem, string> heard = (item, p) => { bought = item.ItemId; payload = p; };
        StoreEvents.OnItemPurchased += heard;
        StoreInventory.BuyItem("car_coin", "garage");
        StoreEvents.OnItemPurchased -= heard;
        Assert.Equal(700, StoreInventory.GetItemBalance(Coins));
        Assert.Equal(1, StoreInventory.GetItemBalance("car_coin"));
        Assert.Equal("car_coin", bought);
        Assert.Equal("garage", payload);
    }

    [Theory]
    [InlineData("coins_3k2_ID", Coins, true, 3000)]
    [InlineData("coins_3k2_ID", Coins, false, 0)]
    [InlineData("no_ads_ID", "no_ads_ID", true, 1)]
    public void MarketPurchase_GrantsOnlyWhenPaid(string item, string balance, bool paid, int expected)
    {
        InitStore();
        UnityPurchasing.ApprovePurchases = paid;
        StoreInfo.GetItemByItemId(item).Buy("");
        Assert.Equal(expected, StoreInventory.GetItemBalance(balance));
    }
}
