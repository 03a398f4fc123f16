/*
 * Rewarded-ad mode that grants a car. InitRewardMode remembers the car id, and GiveReward calls
 * StoreInventory.BuyItem for that id with the "carForAd" payload and then logs an analytics event.
 */
using MySoomla.Store;
using UnityEngine.Analytics;

public class CarReward : RewardBase
{
    private string car_id;

    public override void InitRewardMode(string car_id = "")
    {
        this.car_id = car_id;
    }

    public override void GiveReward(string payload)
    {
        StoreInventory.BuyItem(car_id, "carForAd");
        UnityEngine.Debug.Log("Car reward");
        Analytics.CustomEvent("CarForAd", new System.Collections.Generic.Dictionary<string, object>());
    }

    public override bool ShouldShowRewardedAd()
    {
        return true;
    }
}
