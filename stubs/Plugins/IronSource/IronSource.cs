// Stand-in for the IronSource (formerly Supersonic) ad SDK's agent: it initializes and never has
// an ad, a rewarded video or an offerwall; loads, shows and credit queries do nothing.
public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public void onApplicationPause(bool isPaused)
    {
    }

    public void loadInterstitial()
    {
    }

    public void showInterstitial(string placementName)
    {
    }

    public bool isRewardedVideoAvailable()
    {
        return false;
    }

    public void showRewardedVideo(string placementName)
    {
    }

    public void showOfferwall()
    {
    }

    public void getOfferwallCredits()
    {
    }

    public bool isOfferwallAvailable()
    {
        return false;
    }
}
