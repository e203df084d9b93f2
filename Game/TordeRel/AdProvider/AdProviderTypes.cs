namespace TordeRel.AdProvider
{
    /// <summary>
    /// Unknown is -1, outside the 0 to 7 range the location settings cover, so it maps to no
    /// settings. Event triggers use it as their default argument.
    /// </summary>
    [System.Serializable]
    public enum AdLocation
    {
        Default = 0,
        GameStart,
        LevelStart,
        LevelFinished,
        Custom1,
        Custom2,
        Custom3,
        WorldMap,
        Unknown = -1
    }

    [System.Serializable]
    public enum AdType
    {
        /// <summary>
        /// Values are explicit and serialized as numbers, so keep them when adding types.
        /// </summary>
        FullscreenAd = 0,
        Promotion = 1
    }

    /*
        Interface for all AdProvider Implementations.
    */
    public interface IAdProviderImplementation
    {
        void Init();
        void DeInit();

        /// <summary>
        /// Returns false when the pacing or support checks refuse the ad.
        /// </summary>
        bool ShowFullscreenAd(AdLocation location, AdType type);
        void CacheFullscreenAd(AdLocation location);
        bool HasCachedFullscreenAd(AdLocation location);

        void ShowMoreApps();
		void CacheMoreApps();
		bool HasCachedMoreApps();

        void CacheBanner(BannerPlacement placement);
		void ShowBanner ();
		void HideBanner ();
        void RefreshBanner();

        void ShowOfferwall();
        bool IsOfferwallAvailable();

        //Rewarded Video
        bool ShowRewardedVideo(AdLocation location);
        void CacheRewardedVideo(AdLocation location);
        bool HasCachedRewardedVideo(AdLocation location);

        //General methods:
        //IAPState
        void ReportIAPState(AdProvider.InAppPurchase iap, AdProvider.InAppPurchaseState state);

        //Features
        AdProviderImplementationFeatures GetSupportedFeatures();
    }
}
