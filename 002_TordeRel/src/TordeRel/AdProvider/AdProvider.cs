// Stands in for the framework's ad provider hub: no ad network is available here, so there is no
// ad to show and a reported purchase goes to no network.
namespace TordeRel.AdProvider
{
    public class AdProvider : SingletonMonoBehaviour<AdProvider>
    {
        public class InAppPurchase
        {
            public string productIdentifier;
            public int quantity;
            public string receipt;
        }

        public enum InAppPurchaseState
        {
            purchased,
        }

        // Tells the ad networks about an in-app purchase; there is none to tell.
        public static void ReportIAPState(InAppPurchase purchase, InAppPurchaseState state)
        {
        }
    }
}
