/// <summary>
/// Video ad that pays a reward when watched.
/// </summary>
public interface IRewardedVideoAd
{
    bool isVideoReady();
    bool TryShowVideo();
}
