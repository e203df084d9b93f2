using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace TordeRel.AdProvider
{
    /*
        Base class for all AdProvider Implementations.
    */
    public abstract class AdProviderImplementationBase : MonoBehaviour, IAdProviderImplementation
    {        
        /// <summary>
        /// Caching entry points and InitBase return at once when this is set. The show methods do
        /// not check it.
        /// </summary>
        public bool onlyInitializeForMediation;
        public bool cacheMoreAppsOnInit;
        public bool cacheAllLocationsOnInit;
        public bool cacheBannerOnInit;

        /// <summary>
        /// One settings block per AdLocation. A new location needs a field here, a case in
        /// GetLocationSettings, and a line in CacheAllFullscreenAds and GetAllActiveLocationIDs.
        /// </summary>
        public LocationSettings location_Default;
        public LocationSettings location_GameStart;
        public LocationSettings location_LevelStart;
        public LocationSettings location_LevelFinished;
        public LocationSettings location_Custom1;
        public LocationSettings location_Custom2;
        public LocationSettings location_Custom3;
        public LocationSettings location_WorldMap;

        /// <summary>
        /// Internal IDs already requested by the bulk cache path, so two locations sharing an ID
        /// request it once. Nothing in this class removes entries, so a repeat
        /// CacheAllFullscreenAds skips IDs already listed. Fullscreen and rewarded IDs are kept
        /// apart so one ID can be cached as both.
        /// </summary>
        private HashSet<string> locationsCached = new HashSet<string>();
        private HashSet<string> rewardedVideoLocationsCached = new HashSet<string>();
        /// <summary>
        /// Location of the rewarded video shown most recently. It lets a later not-available notice
        /// fall back to an interstitial there. Null means no fallback is pending.
        /// </summary>
        private AdLocation? _LastRewardedVideoLocation = null;
        private void _CacheFullScreenAd(LocationSettings locSet, bool cachePromosOnly)
        {
            if (onlyInitializeForMediation)
                return;

            // Runs before the promo-only and fullscreen-support checks below. Rewarded videos are
            // therefore cached even when this call caches only promos, or when the location has no
            // fullscreen support.
            _CacheRewardedVideos(locSet);
            if (!string.IsNullOrEmpty(locSet.internalLocationID) && locSet.cache)
            {
                //allow skipping if only promos are needed
                if (cachePromosOnly && !locSet.supportPromotion) 
                    return;

                    // does the ad provider support this type?
                if (!locSet.supportFullscreen && !locSet.supportPromotion)
                    return;

                // make sure a location ID is only cached once
                // this is so that code can simply use "AdLocation.Default" everywhere and does not need to know which location it really is
                // e.g. if Leveladvertisement is set to Default just like Startad, then cache should not occur twice
                // this is also a performance improvement if ad location ids are occupied by two different ad locations
                if (!locationsCached.Contains(locSet.internalLocationID))
                {
                    locationsCached.Add(locSet.internalLocationID);
                    _CacheFullscreenAd(locSet.internalLocationID);
                }
            }
        }

        /// <summary>
        /// Bulk-path rewarded cache. It is skipped when the location has no ID, has cache off or
        /// lacks rewarded support.
        /// </summary>
        private void _CacheRewardedVideos(LocationSettings locSet)
        {
            if (onlyInitializeForMediation)
                return;

            if (!string.IsNullOrEmpty(locSet.internalLocationID) && locSet.cache)
            {
                // does the ad provider support this type?
                if (!locSet.supportRewardedVideos)
                    return;

                // make sure a location ID is only cached once
                // this is so that code can simply use "AdLocation.Default" everywhere and does not need to know which location it really is
                // e.g. if Leveladvertisement is set to Default just like Startad, then cache should not occur twice
                // this is also a performance improvement if ad location ids are occupied by two different ad locations
                if (!rewardedVideoLocationsCached.Contains(locSet.internalLocationID))
                {
                    rewardedVideoLocationsCached.Add(locSet.internalLocationID);
                    _CacheRewardedVideo(locSet.internalLocationID);
                }
            }
        }

        // ================================================================
        //                      Interface for the base class
        // ================================================================
        // these need to be overridden

        /// <summary>
        /// Caches the fullscreen ad.
        /// internalLocationID may be null ->means cache was called for an AdLocation that has no id assigned
        /// </summary>
        /// <param name="internalLocationID">Internal location ID.</param>
        protected abstract void _CacheFullscreenAd(string internalLocationID);
      
        /// <summary>
        /// Shows the fullscreen ad.
        /// internalLocationID may be null ->means cache was called for an AdLocation that has no id assigned
        /// </summary>
        /// <param name="internalLocationID">Internal location ID.</param>
        protected abstract void _ShowFullscreenAd(string internalLocationID);
        
        /// <summary>
        /// Determines whether this instance has cached fullscreen ad the specified internalLocationID.
        /// </summary>
        /// <returns><c>true</c> if this instance has cached fullscreen ad the specified internalLocationID otherwise, <c>false</c>.</returns>
        /// <param name="internalLocationID">Internal location ID.</param>
        protected abstract bool _HasCachedFullscreenAd(string internalLocationID);

        /// <summary>
        /// Init this instance. Connects to server and cache ads if is configured.
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// Deinit this instance. Can be used to reset everything, basically clearing this object below what is seen here in the base class.
        /// </summary>
        public abstract void DeInit();


        /// <summary>
        /// Gets the supported features. This will be called a lot, so cache it if calculation takes time. Can be expected to not change in runtime.
        /// </summary>
        /// <returns>The supported features.</returns>
        public abstract AdProviderImplementationFeatures GetSupportedFeatures();

        // ================================================================
        //                      Util Functions
        // ================================================================
        public string GetInternalLocationID(AdLocation location)
        {
            LocationSettings set = GetLocationSettings(location);
            if (set != null)
                return set.internalLocationID;

            return null;
        }

        /// <summary>
        /// Unknown, and any value without a case, gives null. Callers treat null as "no location
        /// configured".
        /// </summary>
        public LocationSettings GetLocationSettings(AdLocation location)
        {
            switch (location)
            {
                case AdLocation.Default:
                    return location_Default;
                case AdLocation.GameStart:
                    return location_GameStart;
                case AdLocation.LevelStart:
                    return location_LevelStart;
                case AdLocation.LevelFinished:
                    return location_LevelFinished;
                case AdLocation.Custom1:
                    return location_Custom1;
                case AdLocation.Custom2:
                    return location_Custom2;
                case AdLocation.Custom3:
                    return location_Custom3;
                case AdLocation.WorldMap:
                    return location_WorldMap;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Get all active ids. This is only done to check that user didn't fuck up writing ids
        /// </summary>
        /// <returns>All active location I ds.</returns>
        protected string[] GetAllActiveLocationIDs()
        {
            // Ignores the cache flag. A location counts when it has an ID and supports at least
            // one ad type, and IDs shared between locations appear once.
            HashSet<string> uniqueIDs = new HashSet<string>();
            
            _AddToUniqueList(location_Default, uniqueIDs);
            _AddToUniqueList(location_GameStart, uniqueIDs);
            _AddToUniqueList(location_LevelStart, uniqueIDs);
            _AddToUniqueList(location_LevelFinished, uniqueIDs);
            _AddToUniqueList(location_Custom1, uniqueIDs);
            _AddToUniqueList(location_Custom2, uniqueIDs);
            _AddToUniqueList(location_Custom3, uniqueIDs);
            _AddToUniqueList(location_WorldMap, uniqueIDs);
            
            return uniqueIDs.ToArray();
        }

        private void _AddToUniqueList(LocationSettings locSet, HashSet<string> uniqueIDs)
        {
            // we only want to get ids for locations that are used and active...

            // ... has an id atm:
            if (string.IsNullOrEmpty(locSet.internalLocationID))
                return;

            // ... supports any type of ads atm:
            if (!locSet.supportFullscreen && !locSet.supportPromotion && !locSet.supportRewardedVideos)
                return;

            if (!uniqueIDs.Contains(locSet.internalLocationID))
                uniqueIDs.Add(locSet.internalLocationID);
        }
      
        /// <summary>
        /// Inits the base class. Call this at the end of your Init implementation!
        /// </summary>
        protected void InitBase()
        {
            // Order: the more-apps cache runs first, then every location. The bulk call passes
            // cachePromosOnly false, so fullscreen ads and promos are both cached.
            if (onlyInitializeForMediation)
                return;

			if (cacheMoreAppsOnInit)
				CacheMoreApps ();

			if (cacheAllLocationsOnInit)
                CacheAllFullscreenAds(false);
        }

		/// <summary>
		/// Always raises the failed-to-load event. The interstitial fallback runs at most once per
		/// rewarded show, because the pending location is cleared before anything is shown.
		/// </summary>
		protected void _NotifyLastRewardedVideoNotAvailable(string internalLocationID, bool tryToShowNonRewardedInstead = false, AdLocation location = AdLocation.Unknown)
		{
            _TriggerRewardedVideoFailedToLoadEvent();

            if (tryToShowNonRewardedInstead)
            {
                if (!_LastRewardedVideoLocation.HasValue)
                    return;

                LocationSettings set = GetLocationSettings(_LastRewardedVideoLocation.Value);
                if (set == null)
                    return;

                // Cleared before showing, so a second notice for the same video cannot start
                // another interstitial.
                _LastRewardedVideoLocation = null;

                if (set.supportFullscreen)
                {
                    Debug.Log("AdProvider: Rewarded Video not available - trying interstitial instead");
                    _ShowFullscreenAd(set.internalLocationID);
                }
                else
                {
                    _TriggerLastFullScreenAdNotAvailableEvent(location);
                }
            }
		}
        // ================================================================
        //                      Send Events
        // ================================================================
        protected void _TriggerInterstitialAvailableEvent(AdLocation location = AdLocation.Unknown)
        {
            // These are static events on AdProvider and are null when nothing is subscribed, so
            // each trigger checks before invoking.
            if (AdProvider._OnInterstitialAvailableEvent != null)
                AdProvider._OnInterstitialAvailableEvent(this, location);
        }

        protected void _TriggerRewardedVideoEvent(AdProvider.RewardedVideoEvent videoEvent, AdLocation location = AdLocation.Unknown)
        {
            if (AdProvider._OnRewardedVideoEventEvent != null)
                AdProvider._OnRewardedVideoEventEvent(this, videoEvent, location);
        }

        protected void _ClearRewardedVideoAvailabilityFlag(AdLocation location = AdLocation.Unknown)
        {
            AdProvider._OnRewardedVideoClearAvailabilityEvent(this, location);
        }

        protected void _TriggerRewardedVideoAvailableEvent(AdLocation location = AdLocation.Unknown)
        {
            if (AdProvider._OnRewardedVideoAvailableEvent != null)
                AdProvider._OnRewardedVideoAvailableEvent(this, location);
        }

        protected void _TriggerLastFullScreenAdNotAvailableEvent(AdLocation location = AdLocation.Unknown)
        {
            if (AdProvider._OnInterstitialNotAvailableEvent != null)
                AdProvider._OnInterstitialNotAvailableEvent(this, location);

        }

        protected void _TriggerRewardedVideoFailedToLoadEvent(AdLocation location = AdLocation.Unknown)
        {
            if (AdProvider._OnRewardedVideoFailedToLoadEvent != null)
                AdProvider._OnRewardedVideoFailedToLoadEvent(this, location);
        }

        // ================================================================
        //                      Implementation of Interface
        // ================================================================
        protected virtual bool _HasCachedRewardedVideo(string internalLocationID)
        {
            // Defaults for providers without rewarded videos: nothing is cached, and show and
            // cache do nothing.
            return false;
        }

        protected virtual void _ShowRewardedVideo(string internalLocationID)
        {

        }

        protected virtual void _CacheRewardedVideo(string internalLocationID)
        {

        }

        /// <summary>
        /// Optional features default to doing nothing or reporting false. A provider overrides only
        /// what it supports.
        /// </summary>
        public virtual void CacheBanner(BannerPlacement placement) { }
        public virtual void ShowBanner() { }
        public virtual void HideBanner() { }
        public virtual void RefreshBanner() { }

        public virtual void ShowOfferwall() { }
        public virtual void FirePendingOfferwallEvents() { }
        public virtual  bool IsOfferwallAvailable() { return false; }

        public virtual void ShowMoreApps() { }
        public virtual void CacheMoreApps() { }
        public virtual bool HasCachedMoreApps() { return false; }
        public virtual void ReportIAPState(AdProvider.InAppPurchase iap, AdProvider.InAppPurchaseState state) { }

        /// <summary>
        /// A check with no side effects. It needs an ID, support for the requested kind at this
        /// location, and a passed time cap. rewardedVideo only matters for AdType.FullscreenAd.
        /// </summary>
        public bool WillShowFullScreenAdNow(AdLocation location, AdType type, bool rewardedVideo)
        {
            LocationSettings set = GetLocationSettings(location);
            if (set != null && !string.IsNullOrEmpty(set.internalLocationID))
            {
                // do pre checkings
                if (type == AdType.FullscreenAd)
                {
                    // don't do fullscreen ad if not allowed in current ad location
                    if (rewardedVideo && !set.supportRewardedVideos)
                        return false;
                    else if (!rewardedVideo && !set.supportFullscreen)
                        return false;
                }

                if (!set.supportPromotion && type == AdType.Promotion)
                {
                    // don't do promo ad if not allowed in current ad location
                    return false;
                }

                // check for min wait time
                if (set.minimumMinutesBetweenAdDisplay > 0f && set.lastTimeAdDisplayed != 0f)
                {
                    if (Time.realtimeSinceStartup - set.lastTimeAdDisplayed <= set.minimumMinutesBetweenAdDisplay * 60f)
                    {
                        Debug.Log("Skipping Ad because of time cap: " + location + " CurrentT:" + Time.realtimeSinceStartup + " LastDisplayedT:" + set.lastTimeAdDisplayed);
                        return false;
                    }
                }

                return true;
            }
            
            return false;
        }

        public bool ShowFullscreenAd(AdLocation location, AdType type)
        {
            // Passes rewardedVideo false, so the location's fullscreen support is what gets
            // checked.
            if (!WillShowFullScreenAdNow(location, type, false))
                return false;

            LocationSettings set = GetLocationSettings(location);
            if (set == null) 
                return false;

            // track last time a fullscreen ad was shown
            set.lastTimeAdDisplayed = Time.realtimeSinceStartup;
            // Drops any pending rewarded fallback, so a not-available notice after this shows
            // nothing.
            _LastRewardedVideoLocation = null;
            _ShowFullscreenAd(set.internalLocationID);

            return true;
        }

        public bool ShowRewardedVideo(AdLocation location)
        {
            // Uses the same shared time cap as interstitials, so a recent interstitial also blocks
            // a rewarded video.
            if (!WillShowFullScreenAdNow(location, AdType.FullscreenAd, true))
                return false;

            LocationSettings set = GetLocationSettings(location);
            if (set == null)
                return false;

            bool showRV = set.supportRewardedVideos;

            // A second cap specific to rewarded videos. When it blocks, the location may show an
            // interstitial instead.
            if (showRV && set.minimumMinutesBetweenRewardedVideos > 0 && set.lastTimeRewardedVideoDisplayed > 0)
            {
                float timeSinceLastRewardedVideo = Time.realtimeSinceStartup - set.lastTimeRewardedVideoDisplayed;
                timeSinceLastRewardedVideo /= 60;
                if (timeSinceLastRewardedVideo < set.minimumMinutesBetweenRewardedVideos)
                {
                    Debug.Log("AdProvider: Skip Rewarded Video because of time limit");
                    showRV = false;
                }
            }

            // Both branches stamp lastTimeAdDisplayed, so the shared cap restarts whichever ad is
            // shown. Only the rewarded branch records the fallback location.
            if (showRV)
            {
                _LastRewardedVideoLocation = location;
                set.lastTimeAdDisplayed = Time.realtimeSinceStartup;
                set.lastTimeRewardedVideoDisplayed = set.lastTimeAdDisplayed;
                _ShowRewardedVideo(set.internalLocationID);
            }
            else if(set.showFullscreenAdIfRewardedVideoMinimumMinutesNotMet)
            {
                _LastRewardedVideoLocation = null;
                set.lastTimeAdDisplayed = Time.realtimeSinceStartup;
                _ShowFullscreenAd(set.internalLocationID);
            }

            return true;
        }

        /// <summary>
        /// Shared IDs are requested once through the cached-ID sets, with the first location in
        /// this order winning.
        /// </summary>
        public void CacheAllFullscreenAds(bool cachePromosOnly = false)
        {
            if (onlyInitializeForMediation)
                return;

            // go through all locations and cache ads
            _CacheFullScreenAd(location_Default, cachePromosOnly);
            _CacheFullScreenAd(location_GameStart, cachePromosOnly);
            _CacheFullScreenAd(location_LevelStart, cachePromosOnly);
            _CacheFullScreenAd(location_LevelFinished, cachePromosOnly);
            _CacheFullScreenAd(location_Custom1, cachePromosOnly);
            _CacheFullScreenAd(location_Custom2, cachePromosOnly);
            _CacheFullScreenAd(location_Custom3, cachePromosOnly);
            _CacheFullScreenAd(location_WorldMap, cachePromosOnly);
        }

        /// <summary>
        /// Unlike the bulk path, this ignores the cache flag, supportFullscreen and the cached-ID
        /// set. It requests the ad again on every call.
        /// </summary>
        public void CacheFullscreenAd(AdLocation location)
        {
            if (onlyInitializeForMediation)
                return;

            string internalLocationID = GetInternalLocationID(location);
            if (!string.IsNullOrEmpty(internalLocationID))
                _CacheFullscreenAd(internalLocationID);
        }

        /// <summary>
        /// Locations without an ID report false without asking the provider. HasCachedRewardedVideo
        /// does the same.
        /// </summary>
        public bool HasCachedFullscreenAd(AdLocation location)
        {
            string internalLocationID = GetInternalLocationID(location);
            if (!string.IsNullOrEmpty(internalLocationID))
                return _HasCachedFullscreenAd(internalLocationID);

            return false;
        }

        public virtual void CacheRewardedVideo(AdLocation location)
        {
            if (onlyInitializeForMediation)
                return;

            string internalLocationID = GetInternalLocationID(location);
            if (!string.IsNullOrEmpty(internalLocationID))
                _CacheRewardedVideo(internalLocationID);
        }

        public virtual bool HasCachedRewardedVideo(AdLocation location)
        {
            string internalLocationID = GetInternalLocationID(location);
            if (!string.IsNullOrEmpty(internalLocationID))
                return _HasCachedRewardedVideo(internalLocationID);

            return false;
        }

        // ================================================================
        //                      Obtain Layout / Features Struct
        // ================================================================
        [System.Serializable]
        public class LocationSettings
        {
            public bool supportFullscreen = true;
            public bool supportRewardedVideos = false;
            public bool supportPromotion = true;

            /// <summary>
            /// Minutes, with 0 turning the cap off. They are converted to seconds by multiplying by
            /// 60 before comparing.
            /// </summary>
            public float minimumMinutesBetweenAdDisplay = 0.0f;
            public float minimumMinutesBetweenRewardedVideos = 0.0f;

            /// <summary>
            /// Read only when the rewarded-video minimum blocks a rewarded show.
            /// </summary>
            public bool showFullscreenAdIfRewardedVideoMinimumMinutesNotMet = true;

            public string internalLocationID = null;
            /// <summary>
            /// Seconds from Time.realtimeSinceStartup, where 0 means never shown. Only this
            /// assembly can set them.
            /// </summary>
            public float lastTimeAdDisplayed { get; internal set; }
            public float lastTimeRewardedVideoDisplayed { get; internal set; }

            /// <summary>
            /// Only the bulk cache path reads this flag. Per-location cache calls ignore it.
            /// </summary>
            public bool cache = true;
        }

		protected AdProviderImplementationBase()
		{
	    }
    }

    /// <summary>
    /// Plain flags. Per the GetSupportedFeatures contract, they stay the same for the whole run.
    /// </summary>
    public class AdProviderImplementationFeatures
    {
        public bool supportsFullscreenAds;
        public bool supportsMoreApps;
        public bool supportsBanners;
        public bool supportsOfferwall;
        public bool supportsRewardedVideos;
        public bool supportsReportIAPState;
        public bool supportsVirtualGoodPromotion;
    }
}
