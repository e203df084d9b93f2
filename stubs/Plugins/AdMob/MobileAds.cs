// Stand-in for the Google Mobile Ads (AdMob) SDK's start: it initializes and no ad is ever loaded.
namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }
}
