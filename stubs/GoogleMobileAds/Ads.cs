// Stand-in for the Google Mobile Ads SDK's interstitial and rewarded video ads: a loaded ad is
// ready at once, and showing it plays it through (opening, reward, closed); then it needs loading again.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
    }

    // Only the type of a native template ad is used (CustomNativeEventArgs.nativeAd).
    public class CustomNativeTemplateAd
    {
    }

    /// <summary>What both kinds of ad share: loading makes it ready, showing plays it through once.</summary>
    public abstract class Ad
    {
        protected string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        protected void Load(string kind)
        {
            loaded = true;
            UnityEngine.Debug.Log("Ads: " + kind + " " + adUnitId + " loaded");
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        protected void Play(string kind, Action middle)
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            UnityEngine.Debug.Log("Ads: showing " + kind + " " + adUnitId);
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            middle();
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load("interstitial");
        }

        public void Show()
        {
            Play("interstitial", () => { });
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Load("rewarded video");
        }

        public void Show()
        {
            Play("rewarded video", () => { if (OnAdRewarded != null) OnAdRewarded(this, new Reward()); });
        }
    }
}
