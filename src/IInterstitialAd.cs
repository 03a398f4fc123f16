/// <summary>
/// Full-screen ad shown between games.
/// </summary>
public interface IInterstitialAd
{
    bool TryShowInterstitial();
}
