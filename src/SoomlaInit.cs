/*
 * Initialises the store once with TrafficAssets and then grants starter content. Only on that
 * first initialisation, the first car is given and set as current if none is owned. Every town
 * with a zero balance is also given one copy, so all towns end up owned whatever coin price they
 * list.
 */
using MySoomla.Store;
using UnityEngine;

public class SoomlaInit : MonoBehaviour
{
    private void Start()
    {
        if (!SoomlaStore.Initialized)
        {
            SoomlaStore.Initialize(new TrafficAssets());
            BuyFirstCar();
            BuyAllTowns();
        }
    }

    private void onSoomlaTransactionsRestored(bool restored)
    {
    }

    private void BuyFirstCar()
    {
        string carId = TrafficAssets.FirstCarId;
        int countCar = StoreInventory.GetItemBalance(carId);
        if (countCar == 0)
        {
            StoreInventory.GiveItem(carId, 1);
            Storage.SetCurCarInd(0);
        }
    }

    private void BuyAllTowns()
    {
        var towns = TrafficAssets.GetTowns();
        for (var i = 0; i < towns.Length; i++)
        {
            BuyTown(towns[i]);
        }
    }

    private void BuyTown(VirtualGood town)
    {
        string town_id = town.ItemId;
        int count = StoreInventory.GetItemBalance(town_id);
        if (count == 0)
        {
            StoreInventory.GiveItem(town_id, 1);
        }
    }
}
