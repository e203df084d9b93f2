// Stand-in for the Google Mobile Ads (AdMob) SDK's interstitial ad: a load brings no ad, so it is
// never loaded and showing does nothing.
namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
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
}
