using System;
using System.Collections.Generic;
using UnityEngine;

namespace TordeRel.AdProvider
{
    /// <summary>
    /// The hub between the game and the ad networks. At Awake a subclass creates the network
    /// implementations and registers each for the kinds of ad it serves; the hub initializes every
    /// one of them once and then answers the static calls. A kind's implementations are asked in
    /// the order they were added: the first with an ad ready shows it, and each one without asks
    /// its network to load one for the next time. When none has an ad, nothing is shown and the
    /// game goes on.
    /// </summary>
    public abstract class AdProvider : SingletonMonoBehaviour<AdProvider>
    {
        /// <summary>
        /// The kinds of ad an implementation is registered for.
        /// </summary>
        public enum ImplementationClass
        {
            RewardedVideo,
            RewardedVideo_BonusCoins,
            Interstitial,
            Interstitial_BonusCoins,
            Interstitial_Start,
            Interstitial_LevelComplete,
            MoreApps,
            Promotion,
            RateThisApp
        }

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

        /// <summary>
        /// What the implementations tell of rewards and of their ads. Null while nothing listens,
        /// except the clear-availability one, which is invoked unchecked.
        /// </summary>
        public static Action<PlayerReward> _OnRewardPlayerEvent;
        public static Action<IAdProviderImplementation, AdLocation> _OnInterstitialAvailableEvent;
        public static Action<IAdProviderImplementation, AdLocation> _OnInterstitialNotAvailableEvent;
        public static Action<IAdProviderImplementation, AdLocation> _OnRewardedVideoAvailableEvent;
        public static Action<IAdProviderImplementation, AdLocation> _OnRewardedVideoClearAvailabilityEvent = delegate { };
        public static Action<IAdProviderImplementation, AdLocation> _OnRewardedVideoFailedToLoadEvent;
        public static Action<IAdProviderImplementation, RewardedVideoEvent, AdLocation> _OnRewardedVideoEventEvent;

        private readonly Dictionary<ImplementationClass, List<IAdProviderImplementation>> _implementations =
            new Dictionary<ImplementationClass, List<IAdProviderImplementation>>();

        /// <summary>
        /// Every implementation once, in the order it was first added.
        /// </summary>
        private readonly List<IAdProviderImplementation> _uniqueImplementations = new List<IAdProviderImplementation>();

        /// <summary>
        /// Calls AddImplementation for each kind of ad a network serves.
        /// </summary>
        protected abstract void _CreateImplementations();

        /// <summary>
        /// Runs once every implementation has been initialized.
        /// </summary>
        protected virtual void OnImplementationsInitialized()
        {
        }

        /// <summary>
        /// A second hub is destroyed by the singleton and creates nothing.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if ((object)Instance != this)
                return;

            _CreateImplementations();
            foreach (IAdProviderImplementation implementation in _uniqueImplementations)
                implementation.Init();
            OnImplementationsInitialized();
        }

        protected override void OnDestroy()
        {
            foreach (IAdProviderImplementation implementation in _uniqueImplementations)
                implementation.DeInit();
            base.OnDestroy();
        }

        /// <summary>
        /// Appends the implementation to the kind's list. Null, a network that is not configured,
        /// is left out.
        /// </summary>
        protected void AddImplementation(ImplementationClass implementationClass, IAdProviderImplementation implementation)
        {
            if (implementation == null)
                return;

            List<IAdProviderImplementation> list;
            if (!_implementations.TryGetValue(implementationClass, out list))
            {
                list = new List<IAdProviderImplementation>();
                _implementations.Add(implementationClass, list);
            }
            list.Add(implementation);

            if (!_uniqueImplementations.Contains(implementation))
                _uniqueImplementations.Add(implementation);
        }

        protected IEnumerable<IAdProviderImplementation> GetUniqueImplementations()
        {
            return _uniqueImplementations;
        }

        /// <summary>
        /// The kind's implementations in the order they were added; none without a hub.
        /// </summary>
        private static List<IAdProviderImplementation> _GetImplementations(ImplementationClass implementationClass)
        {
            List<IAdProviderImplementation> list;
            if (DoesInstanceExist() && Instance._implementations.TryGetValue(implementationClass, out list))
                return list;

            return new List<IAdProviderImplementation>();
        }

        /// <summary>
        /// The game start and the level's end have interstitials of their own; every other
        /// location uses the general one.
        /// </summary>
        private static ImplementationClass _GetFullscreenAdClass(AdLocation location)
        {
            switch (location)
            {
                case AdLocation.GameStart:
                    return ImplementationClass.Interstitial_Start;
                case AdLocation.LevelFinished:
                    return ImplementationClass.Interstitial_LevelComplete;
                default:
                    return ImplementationClass.Interstitial;
            }
        }

        public static void ShowFullscreenAd(AdLocation location)
        {
            _ShowFullscreenAd(_GetFullscreenAdClass(location), location, AdType.FullscreenAd);
        }

        public static void ShowPromotion(AdLocation location)
        {
            _ShowFullscreenAd(ImplementationClass.Promotion, location, AdType.Promotion);
        }

        /// <summary>
        /// The first implementation with an ad ready at the location shows it, unless its
        /// location settings refuse (support, time cap); then the next one is asked. Each one
        /// without an ad is asked to cache one for the location.
        /// </summary>
        private static void _ShowFullscreenAd(ImplementationClass implementationClass, AdLocation location, AdType type)
        {
            List<IAdProviderImplementation> implementations = _GetImplementations(implementationClass);
            if (implementations.Count == 0)
            {
                Debug.Log("AdProvider: no network for " + type + " at " + location);
                return;
            }

            foreach (IAdProviderImplementation implementation in implementations)
            {
                if (implementation.HasCachedFullscreenAd(location))
                {
                    if (implementation.ShowFullscreenAd(location, type))
                        return;
                }
                else
                {
                    Debug.Log("AdProvider: " + implementation.GetType().Name + " has no " + type + " at " + location);
                    implementation.CacheFullscreenAd(location);
                }
            }
        }

        /// <summary>
        /// As a fullscreen ad: the first implementation with more apps cached shows them, and
        /// each one without caches them.
        /// </summary>
        public static void ShowMoreApps()
        {
            List<IAdProviderImplementation> implementations = _GetImplementations(ImplementationClass.MoreApps);
            if (implementations.Count == 0)
            {
                Debug.Log("AdProvider: no network for more apps");
                return;
            }

            foreach (IAdProviderImplementation implementation in implementations)
            {
                if (implementation.HasCachedMoreApps())
                {
                    implementation.ShowMoreApps();
                    return;
                }

                Debug.Log("AdProvider: " + implementation.GetType().Name + " has no more apps");
                implementation.CacheMoreApps();
            }
        }

        /// <summary>
        /// Tells every implementation, whatever kinds it serves, of an in-app purchase.
        /// </summary>
        public static void ReportIAPState(InAppPurchase purchase, InAppPurchaseState state)
        {
            if (!DoesInstanceExist())
                return;

            foreach (IAdProviderImplementation implementation in Instance._uniqueImplementations)
            {
                Debug.Log("AdProvider: " + purchase.productIdentifier + " " + state + " reported to " + implementation.GetType().Name);
                implementation.ReportIAPState(purchase, state);
            }
        }
    }
}
