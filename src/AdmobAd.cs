using UnityEngine;
using GoogleMobileAds.Api;
using Firebase.Analytics;
using System.Collections;

public class AdmobAd : MonoBehaviour, IInterstitialAd, IRewardedVideoAd
{
    public static AdmobAd Instance;

    RewardBasedVideoAd rewardBasedVideo;

    bool showPersAds;

    InterstitialAd interstitial;

    const string appIdAndroid = "YOUR_ADMOB_APP_ID_ANDROID";
    const string interstitialAndroidNPA = "YOUR_ADMOB_INTERSTITIAL_ANDROID_NPA";
    const string interstitialAndroidPers = "YOUR_ADMOB_INTERSTITIAL_ANDROID_PERS";
    const string rewardedAndroidNPA = "YOUR_ADMOB_REWARDED_ANDROID_NPA";
    const string rewardedAndroidPers = "YOUR_ADMOB_REWARDED_ANDROID_PERS";
    const string appIdIOS = "YOUR_ADMOB_APP_ID_IOS";
    const string interstitialIOS = "YOUR_ADMOB_INTERSTITIAL_IOS";
    const string rewardedIOS = "YOUR_ADMOB_REWARDED_IOS";

    string interstitialAndroid = string.Empty;
    string rewardedAndroid = string.Empty;

    // Set by the plugin's reward callback, which can come on another thread; Update gives the
    // reward.
    volatile bool isRewardPending;

    #region UNITY MONOBEHAVIOR METHODS

    private void Start()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
            
        Instance = this;
        DontDestroyOnLoad(this);
        Initialise();
    }

    private void Update()
    {
        if (isRewardPending)
        {
            isRewardPending = false;
            StartCoroutine(GiveReward());
        }
    }

    #endregion
    private void Initialise()
    {
        showPersAds = GDPRStorage.GetAdsPersonalisation();
        interstitialAndroid = !showPersAds ? interstitialAndroidNPA : interstitialAndroidPers;
        rewardedAndroid = !showPersAds ? rewardedAndroidNPA : rewardedAndroidPers;
        InitMobileAds();
        InitRewardedAds();
        InitInterstitialAds();
    }

    void InitMobileAds()
    {
#if UNITY_ANDROID
        string appId = appIdAndroid;
#elif UNITY_IPHONE
        string appId = appIdIOS;
#else
        string appId = "unexpected_platform";
#endif
    }

    void InitRewardedAds()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        RequestRewardBasedVideo();
    }

    void InitInterstitialAds()
    {
        RequestInterstitial();
    }

    void RequestInterstitial()
    {
        Debug.Log("Interstitial - Requesting");
#if UNITY_ANDROID
        string adUnitId = interstitialAndroid;
#elif UNITY_IPHONE
        string adUnitId = interstitialIOS;
#else
        string adUnitId = "unexpected_platform";
#endif

        // Clean up interstitial ad before creating a new one.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        // Create an interstitial.
        interstitial = new InterstitialAd(adUnitId);
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleOnAdOpened;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnAdClosed;
        // Load the interstitial with the request.
        interstitial.LoadAd(GetRequest());
    }

    void RequestRewardBasedVideo()
    {
        Debug.Log("Rewarded - Requesting");
#if UNITY_ANDROID
        string adUnitId = rewardedAndroid;
#elif UNITY_IPHONE
        string adUnitId = rewardedIOS;
#else
        string adUnitId = "unexpected_platform";
#endif

        rewardBasedVideo.LoadAd(GetRequest(), adUnitId);
    }

    AdRequest GetRequest()
    {
        AdRequest.Builder builder = new AdRequest.Builder();
        if (!showPersAds)
        {
            builder.AddExtra("npa", "1");
        }

        builder
            .AddTestDevice("9C6F60A7F7D97E6E7E72AE21EEDCD25A")
            .AddTestDevice("919B7369C3C1156C98C619CFE29F4C28")
            .AddTestDevice("CA19EAF82F2A5881E8EEC1BD8AF264A9")
            .AddTestDevice("985336F4D88BC8DAB465EDD5DF9E8CCA")
            .AddTestDevice("9AEE4078F313AF882FBC8BB48E7166DD")
            ;

        return builder.Build();
    }

    #region IInterstitialAd
    /// <summary>
    /// Is Interstitial Ready
    /// </summary>
    public bool isInterstitialReady()
    {
        return interstitial != null && interstitial.IsLoaded();
    }

    /// <summary>
    /// Try show interstitial 
    /// </summary>
    /// <returns>True if interstital isReady</returns>
    public bool TryShowInterstitial()
    {
        var isReady = isInterstitialReady();
        if (isReady)
        {
            interstitial.Show();
        }

        return isReady;
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("On Interstitial -- Closed");
        RequestInterstitial();
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        Debug.Log("On Interstitial -- Opened");

        if (FirebaseCheckDependencies.canUse)
            FirebaseAnalytics.LogEvent("ShowInterstitial");
    }
    #endregion

    #region IRewardedVideoAd

    public bool isVideoReady()
    {
        return rewardBasedVideo.IsLoaded();
    }


    public bool TryShowVideo()
    {
        var isReady = rewardBasedVideo.IsLoaded();
        if (isReady)
        {
            rewardBasedVideo.Show();
        }
            
        return isReady;
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        Debug.Log("On Rewarded -- Closed");
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("Rewarded callback");
        isRewardPending = true;
    }

    private IEnumerator GiveReward()
    {
        yield return null; // To execute on main thread.
        Debug.Log("On Rewarded -- Reward");
        AdProvider.Instance.GiveReward();
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        Debug.Log("On Rewarded -- Opened");
    }

    #endregion
}
