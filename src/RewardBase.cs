/*
 * Base for reward modes, where each mode says whether a rewarded ad may show. Interstitials
 * default to every fifth game index: for example, indexes 0 and 10 show one, and index 11 does
 * not.
 */
using UnityEngine;

public abstract class RewardBase
{
    private int showAdEveryNdeaths = 5;

    public abstract bool ShouldShowRewardedAd();

    public virtual void InitRewardMode(string car_id = "")
    {
    }

    public virtual void GiveReward(string payload = "")
    {
    }

    public virtual void AfterReward()
    {
    }

    public virtual bool ShouldShowInterstitial()
    {
        return Storage.GetGameIndex() % showAdEveryNdeaths == 0;
    }
}
