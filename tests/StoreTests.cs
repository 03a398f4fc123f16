/*
 * Giving a currency item raises the currency balance event with its running total, while giving
 * and taking an ordinary item changes only that item's own balance.
 */
using System;
using System.Collections.Generic;
using MySoomla.Store;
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
        // Only two events are heard, carrying the totals 50 and 70 rather than the added 20; the
        // car_coin gives and take raise none.
        Assert.Equal(new[] { 50, 70 }, balances);
        Assert.Equal(1, StoreInventory.GetItemBalance("car_coin"));
    }
}
