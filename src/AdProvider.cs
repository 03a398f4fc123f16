/*
 * Singleton MonoBehaviour that routes all ad requests. It keeps one RewardManager that chooses the
 * reward mode, and it hands interstitial and rewarded video display to the object returned by
 * AdmobAd.Instance. Callers pick a mode with ShowRewardedAd(type, id), and this must happen before
 * GiveReward so the matching reward is granted. Interstitials pass through the mode's frequency
 * rule and the no-ads purchase check, and every display attempt is logged to Unity Analytics with
 * whether it showed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AdProvider : MonoBehaviour
{
    private RewardManager rewardManager;

    private static AdProvider _instance;

    private IInterstitialAd interstitialAd
    {
        get { return AdmobAd.Instance; }
    }

    private IRewardedVideoAd rewardedAd
    {
        get { return AdmobAd.Instance; }
    }

    public static AdProvider Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        // The first instance becomes the shared one and survives scene loads. Any later copy
        // destroys its own GameObject, so Instance keeps pointing at the first.
        if (_instance == null)
        {
            _instance = this;
            Initialise();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Initialise()
    {
        rewardManager = new RewardManager();
    }

    private void SelectReward(RewardEnum rtype, string car_id)
    {
        rewardManager.SetMode(rtype, car_id);
    }

    public bool CanShowRewardedAd()
    {
        // Both the current mode's rule and the ad network's readiness must hold.
        return rewardManager.ShouldShowRewardedAd() && isRewardedAdReady();
    }

    public void ShowAdIfNeeded()
    {
        bool canShow = rewardManager.CanShowInterstitalAd();
        if (canShow && !TrafficAssets.hasNoAds())
        {
            ShowInterstitial();
        }
    }

    public void ShowRewardedAd(RewardEnum rtype, string car_id = "")
    {
        SelectReward(rtype, car_id);
        ShowRewardedAd();
    }

    public void ShowRewardedAd()
    {
        if (isRewardedAdReady())
        {
            rewardedAd.TryShowVideo();
        }
    }

    private void ShowInterstitial()
    {
        bool successfullyShowed = interstitialAd.TryShowInterstitial();
        string eventName = "showedInterstitial";
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            {"successfullyShowed", successfullyShowed},
        });
    }

    private bool isRewardedAdReady()
    {
        return rewardedAd.isVideoReady();
    }

    /// <summary>
    /// Grants the reward of whichever mode was last chosen through ShowRewardedAd(type, id).
    /// </summary>
    public void GiveReward()
    {
        rewardManager.GiveReward();
    }
}
