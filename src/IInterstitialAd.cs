/// <summary>
/// Full-screen ad shown between games.
/// </summary>
public interface IInterstitialAd
{
    bool isInterstitialReady();
    bool TryShowInterstitial();
    void HandleOnAdClosed(object sender, System.EventArgs args);
    void HandleOnAdOpened(object sender, System.EventArgs args);
}
