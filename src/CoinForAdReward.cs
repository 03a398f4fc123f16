/*
 * Rewarded-ad mode that adds rewardAmount coins (250 unless the public static field is changed) to
 * the balance and logs an analytics event. It always allows the rewarded ad.
 */
using MySoomla.Store;
using UnityEngine.Analytics;

public class CoinForAdReward : RewardBase
{
    public static int rewardAmount = 250;

    public override void GiveReward(string payload = "")
    {
        StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, rewardAmount);
        UnityEngine.Debug.Log("Money reward");
        Analytics.CustomEvent("CoinForAd", new System.Collections.Generic.Dictionary<string, object>());
    }

    public override bool ShouldShowRewardedAd()
    {
        return true;
    }
}
