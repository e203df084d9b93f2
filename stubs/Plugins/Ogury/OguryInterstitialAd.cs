// Stand-in for the Ogury SDK's interstitial ad: a load brings no ad, so it is never loaded and
// showing does nothing.
public class OguryInterstitialAd
{
    public OguryInterstitialAd(string adUnitId)
    {
    }

    public void Load()
    {
    }

    public bool IsLoaded()
    {
        return false;
    }

    public void Show()
    {
    }
}
