using GoogleMobileAds.Api;

/// <summary>
/// Video ad that pays a reward when watched.
/// </summary>
public interface IRewardedVideoAd
{
    bool isVideoReady();
    bool TryShowVideo();
    void HandleRewardBasedVideoClosed(object sender, System.EventArgs args);
    void HandleRewardBasedVideoRewarded(object sender, Reward args);
    void HandleRewardBasedVideoOpened(object sender, System.EventArgs args);
}
