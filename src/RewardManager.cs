/*
 * Picks the active reward mode and forwards calls to it. The constructor maps each of three
 * RewardEnum values to one reward object. SetMode stores the chosen type and lets that object
 * capture the car id, and the other methods dispatch to the same object. The reward objects
 * persist between calls, so CarReward keeps the last car id it was given.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardManager
{
    private RewardEnum currentRewardType;

    private CoinForAdReward coinReward;

    private RebornReward rebornReward;

    private CarReward carReward;

    Dictionary<RewardEnum, RewardBase> modeSelector;

    public RewardManager()
    {
        coinReward = new CoinForAdReward();
        rebornReward = new RebornReward();
        carReward = new CarReward();
        modeSelector = new Dictionary<RewardEnum, RewardBase>
        {
            { RewardEnum.MoneyReward, coinReward },
            { RewardEnum.Reborn, rebornReward },
            { RewardEnum.Car, carReward },
        };
    }

    public void GiveReward()
    {
        // A type that is absent from modeSelector makes the dictionary indexer throw
        // KeyNotFoundException.
        modeSelector[currentRewardType].GiveReward();
    }

    public void AfterReward()
    {
        modeSelector[currentRewardType].AfterReward();
    }

    public void SetMode(RewardEnum rtype, string car_id)
    {
        currentRewardType = rtype;
        Debug.Log("Selecting gameType: " + rtype.ToString());
        modeSelector[currentRewardType].InitRewardMode(car_id);
    }

    public bool ShouldShowRewardedAd()
    {
        return modeSelector[currentRewardType].ShouldShowRewardedAd();
    }

    public bool CanShowInterstitalAd()
    {
        return modeSelector[currentRewardType].ShouldShowInterstitial();
    }
}
