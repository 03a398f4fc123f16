/*
 * Rewarded-ad mode that revives the player by raising the TriggerReborn event and then logs an
 * analytics event. The rewarded ad is always allowed.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class RebornReward : RewardBase
{
    public override bool ShouldShowRewardedAd()
    {
        return true;
    }

    public override void GiveReward(string payload)
    {
        Debug.Log("Give reborn reward");
        EventManager.TriggerEvent(Events.TriggerReborn);
        Analytics.CustomEvent("RebornReward", new System.Collections.Generic.Dictionary<string, object>());
    }
}
