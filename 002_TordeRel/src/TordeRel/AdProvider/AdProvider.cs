// Stands in for the framework's ad provider hub: no ad network is available here, so there is no
// ad to show and a reported purchase goes to no network.
using System;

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

        public enum RewardedVideoEvent
        {
            Display,
            Complete,
            Closed
        }

        // What the networks' implementations tell of their ads; no one listens here.
        public static Action<IAdProviderImplementation, AdLocation> _OnInterstitialAvailableEvent;
        public static Action<IAdProviderImplementation, AdLocation> _OnInterstitialNotAvailableEvent;
        public static Action<IAdProviderImplementation, AdLocation> _OnRewardedVideoAvailableEvent;
        public static Action<IAdProviderImplementation, AdLocation> _OnRewardedVideoClearAvailabilityEvent = delegate { };
        public static Action<IAdProviderImplementation, AdLocation> _OnRewardedVideoFailedToLoadEvent;
        public static Action<IAdProviderImplementation, RewardedVideoEvent, AdLocation> _OnRewardedVideoEventEvent;

        // No network has a promotion to show.
        public static void ShowPromotion(AdLocation location)
        {
        }

        // Tells the ad networks about an in-app purchase; there is none to tell.
        public static void ReportIAPState(InAppPurchase purchase, InAppPurchaseState state)
        {
        }
    }
}
