using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TordeRel;

namespace TordeRel.Tracker
{
    public enum ErrorSeverity
    {
        Undefined,
        Debug,
        Info,
        Warning,
        Error,
        Critical,
    }

    public enum ProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail,
    }

    public interface ITrackerImplementation
    {
        bool IsPlatformSupported { get; }

        void Initialize();
        void Deinitialize();
        void TrackError(string message, ErrorSeverity severity = ErrorSeverity.Error);
        void TrackEvent(string eventName);
        void TrackEvent(string eventName, float eventValue);
        void TrackEvent(string eventName, Dictionary<string,string> parameters);
        void TrackPurchase(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, Dictionary<string, string> additionalInfo = null);
        void TrackPurchase_iOS(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, Dictionary<string, string> additionalInfo = null);
        void TrackPurchase_GooglePlay(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, string signature, Dictionary<string, string> additionalInfo = null);
        void TrackResourceReceived(string resourceType, float amount, string sourceItemID);
        void TrackResourceSpent(string resourceType, float amount, string purchasedItemID);
        void TrackProgress(ProgressionStatus status, string progressionContext1, string progressionContext2);
        void TrackScore(int score, string progressionContext1, string progressionContext2);
    }

    public partial class Tracker : SingletonMonoBehaviour<Tracker>
    {
        public bool initializeOnAwake = false;

        public bool isInitialized { get; private set; }

        /// <summary>
        /// This is a counter, not a flag: each DisableTracking call needs a matching EnableTracking
        /// call before tracking resumes.
        /// </summary>
        static uint _disableTrackingCount = 0;
        static bool _isTracking = true;
        public static bool isTracking
        {
            get
            {
                // Checked first so that a query never creates the singleton; without an instance,
                // tracking reports false.
                if (!Tracker.DoesInstanceExist()) return false;
                return Tracker.Instance.isInitialized && _disableTrackingCount <= 0 && _isTracking;
            }
        }
        public static void DisableTracking()
        {
            _disableTrackingCount += 1;
        }
        public static void EnableTracking()
        {
            // Extra EnableTracking calls are ignored, so the unsigned counter never wraps below
            // zero.
            if (_disableTrackingCount <= 0) return;
            _disableTrackingCount -= 1;
        }

        ITrackerImplementation[] _trackerImplementations;

        protected override void Awake()
        {
            base.Awake();

            if (this.initializeOnAwake) {
                Tracker.Initialize();
            }
        }

        public static void Initialize()
        {
            Tracker.Instance._Initialize();
        }

        void _Initialize()
        {
            // Only backends that are enabled at this moment are collected; a backend enabled later
            // is never called. Calling Initialize again rebuilds the list.
            _trackerImplementations = this.gameObject.FindComponentsRecursive<ITrackerImplementation>()
                                    .Where(t => ((MonoBehaviour)t).enabled)
                                    .ToArray();

            foreach (var t in _trackerImplementations)
            {
                // Unsupported backends stay in the array, but their own isInitialized check keeps
                // them silent.
                if (!t.IsPlatformSupported) {
                    Debug.LogFormat(this, "[Tracker]: Tracker-Implementation {0} is not supported.", t.GetType().Name.Quoted());
                    continue;
                }
                Debug.LogFormat(this, "[Tracker]: Trying to initialize Tracker-Implementation {0}", t.GetType().Name.Quoted());
                t.Initialize();
            }

            // The hub is marked initialized even if every backend failed, so isTracking can be
            // true with nothing being sent.
            this.isInitialized = true;
        }

        /// <summary>
        /// Runs the action on each backend in turn. An exception from one backend stops the
        /// backends after it for that call.
        /// </summary>
        void _Execute(System.Action<ITrackerImplementation> action)
        {
            for (int i = 0; i < _trackerImplementations.Length; i++)
            {
                action(_trackerImplementations[i]);
            }
        }

        public static void TrackError(string message, ErrorSeverity severity = ErrorSeverity.Error)
        {
            // Every static Track method first checks isTracking, so calls before Initialize, or
            // while tracking is disabled, are dropped and never queued.
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackError(message, severity));
        }

        public static void TrackEvent(string eventName)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackEvent(eventName));
        }

        public static void TrackEvent(string eventName, float eventValue)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackEvent(eventName, eventValue));
        }

        public static void TrackEvent(string eventName, Dictionary<string,string> parameters)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackEvent(eventName, parameters));
        }

        /// <summary>
        /// Tracks IAP events.
        /// </summary>
        /// <param name="currencyCode">
        /// The currency code for the payment transaction, unformatted.
        /// For example, in the German Appstore, this value may
        /// look like "EUR" rather than "€".
        /// </param>
        /// <param name="amountInCents">
        /// <see cref="currencyCode"/>
        /// Monetary amount in smallest denomination of given currency.
        /// For example, where the price is 10.00 USD this value should 
        /// be 1000 and in Japan where the Yen has no smaller denomination, 
        /// this value will be exactly the same as the price amount.
        /// See the Purchase Price Amount field on Google Play Developer 
        /// Console for more details.
        /// </param>
        /// <param name="itemType">
        /// The type of item that was purchased in game.
        /// This field is likely to be one of "Gems", "Coins", "Guns", etc.
        /// </param>
        /// <param name="itemId">
        /// The ID associated with the given item in the Google Play store
        /// or Apple app store.
        /// </param>
        /// <param name="cartType">
        /// Where the purchase was initiated from in the game. For example,
        /// purchases accessed from the main menu may have a cart type of
        /// "Main Menu" or any other identifier that is relevant.
        /// </param>
        /// <param name="additionalInfo">
        /// Null can be passed here.
        /// </param>
        public static void TrackPurchase(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, Dictionary<string, string> additionalInfo = null)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackPurchase(currencyCode, amountInCents, itemType, itemId, cartType, additionalInfo));
        }

        /// <summary>
        /// Tracks IAP events, with additional method for Apple verification of receipt token
        /// </summary>
        /// <param name="currencyCode">See <see cref="TrackPurchase"/></param>
        /// <param name="amountInCents">See <see cref="TrackPurchase"/></param>
        /// <param name="itemType">See <see cref="TrackPurchase"/></param>
        /// <param name="itemId">See <see cref="TrackPurchase"/></param>
        /// <param name="cartType">See <see cref="TrackPurchase"/></param>
        /// <param name="receipt">Raw in-app-purchase receipt content</param>
        /// <param name="additionalInfo">See <see cref="TrackPurchase"/></param>
        public static void TrackPurchase_iOS(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, Dictionary<string, string> additionalInfo = null)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackPurchase_iOS(currencyCode, amountInCents, itemType, itemId, cartType, receipt, additionalInfo));
        }

        /// <summary>
        /// Tracks IAP Events, with additional parameters for Android verification of receipt token.
        /// </summary>
        public static void TrackPurchase_GooglePlay(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, string signature, Dictionary<string, string> additionalInfo = null)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackPurchase_GooglePlay(currencyCode, amountInCents, itemType, itemId, cartType, receipt, signature, additionalInfo));
        }

        public static void TrackResourceReceived(string resourceType, float amount, string sourceItemID)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackResourceReceived(resourceType, amount, sourceItemID));
        }

        public static void TrackResourceSpent(string resourceType, float amount, string purchasedItemID)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackResourceSpent(resourceType, amount, purchasedItemID));
        }

        public static void TrackProgress(ProgressionStatus status, string progressionContext1, string progressionContext2)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackProgress(status, progressionContext1, progressionContext2));
        }

        public static void TrackScore(int score, string progressionContext1, string progressionContext2)
        {
            if (!Tracker.isTracking) return;
            Instance._Execute((t) => t.TrackScore(score, progressionContext1, progressionContext2));
        }
    }
}
