/*
 * Forwards the game's tracking calls to Unity Analytics. The overrides receive events, progress,
 * purchases, resource flow, scores and log messages, can echo them to the console with an
 * "[AnalyticsInternal]" prefix, and map each onto an AnalyticsEvent or Analytics.Transaction call
 * whose result goes through HandleAnalyticsError. Event parameters are built in one shared
 * dictionary that each method clears before filling, so a call has to finish sending before the
 * next one fills it. The onlyTrackErrors flag silences every override except error and log
 * tracking, and messages carrying the prefix are dropped before they become events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace TordeRel.Tracker
{
    public class UnityAnalyticsTrackerImplementation : ATrackerImplementation
    {
        /// <summary>
        /// Reused parameter buffer for every event that takes parameters; each method clears it
        /// first, so leftovers from an earlier call never leak into the next event.
        /// </summary>
        Dictionary<string, object> customLogDictionary = new Dictionary<string, object>();

        /// <summary>
        /// When true, each tracking call also writes its arguments to the console, prefixed so
        /// _TrackUnityLog can recognise and skip those lines.
        /// </summary>
        public bool detailedLog = false;
        [Tooltip("A version info, e.g. 'GooglePlay' or 'Steam'")]
        public string appVersion;

        [Tooltip("A version number info, e.g. '1.1 r20'")]
        public string appVersionNumber;

        /// <summary>
        /// Only read by IsPlatformSupported; in the editor, analytics stay off unless this is set.
        /// </summary>
        public bool logInEditor = false;
        /// <summary>
        /// When true, all event, progress, purchase, resource and score overrides return at once,
        /// leaving only _TrackError and _TrackUnityLog active.
        /// </summary>
        public bool onlyTrackErrors = false;

        #region overrides
        public override bool IsPlatformSupported
        {
            get
            {
                // Outside the editor the platform is always reported as supported; inside it, only
                // when logInEditor is set.
                if (Application.isEditor && !this.logInEditor)
                    return false;
                return true;
            }
        }

        protected override void _Deinitialize()
        {
			
        }

        protected override bool _Initialize()
        {
            // Initialization succeeds only if Unity Analytics is enabled, the player has not opted
            // out and appVersion is set; an empty appVersion fails it even with analytics running.
            var ok     = UnityEngine.Analytics.Analytics.enabled 
                && !UnityEngine.Analytics.Analytics.playerOptedOut
                && !string.IsNullOrEmpty(appVersion);

            if(ok)
            {
                if (!string.IsNullOrEmpty(appVersion))
                {
                    // The version text itself is sent as the name of a custom event, once per
                    // successful initialization.
                    UnityEngine.Analytics.AnalyticsEvent.Custom(appVersion).HandleAnalyticsError();
                }
                Debug.Log("UnityAnalytics initialized with version: " + appVersion);
            }
            return ok;
        }

        protected override void _TrackError(string message, ErrorSeverity severity = ErrorSeverity.Error)
        {
            // Errors take the same path as Unity log messages, so they get the same version tag,
            // length clamping and event name from the severity.
            this._TrackUnityLog(severity, message);
        }

        protected override void _TrackEvent(string eventName)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] TrackEvent {0}", eventName.Quoted());
            UnityEngine.Analytics.AnalyticsEvent.Custom(eventName).HandleAnalyticsError();
        }

        protected override void _TrackEvent(string eventName, float eventValue)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] TrackEvent {0}, {1}",
                                eventName.Quoted(), eventValue.Quoted());

            // The single number is stored under the key "value", e.g. TrackEvent("Jump", 3) sends
            // event "Jump" with value = 3.
            this.customLogDictionary.Clear();
            this.customLogDictionary.Add("value", eventValue);
            UnityEngine.Analytics.AnalyticsEvent.Custom(eventName, this.customLogDictionary).HandleAnalyticsError();
        }

        protected override void _TrackEvent(string eventName, Dictionary<string, string> parameters)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
            {
                // Builds one "key - value" line per parameter so the whole set shows in a single
                // console entry.
                string parameterKeyValue = "";
                if (parameters != null)
                    foreach (var item in parameters)
                        parameterKeyValue += string.Format("{0} - {1}", item.Key, item.Value) + "\n";
                Debug.LogFormat(this, "[AnalyticsInternal] TrackEvent {0}, {1}", 
                                eventName.Quoted(), parameterKeyValue);
            }

            this.customLogDictionary.Clear();
            // A null parameter set still sends the event, just with an empty dictionary; keys come
            // from a Dictionary, so they cannot collide after the Clear.
            if (parameters != null)
                foreach (var item in parameters)
                    this.customLogDictionary.Add(item.Key, item.Value);
            UnityEngine.Analytics.AnalyticsEvent.Custom(eventName, this.customLogDictionary).HandleAnalyticsError();
        }

        protected override void _TrackProgress(ProgressionStatus status, string progressionContext1, string progressionContext2)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] TrackProgress {0}, {1}, {2}",
                                status.Quoted(), progressionContext1.Quoted(), progressionContext2.Quoted());

            // The two contexts are joined without a separator: "World1" and "Level3" give
            // "World1Level3"; an empty second context leaves just the first.
            var mockLevelName = progressionContext1;
            if (!string.IsNullOrEmpty(progressionContext2))
                mockLevelName += progressionContext2;

            UnityEngine.Analytics.AnalyticsResult result = UnityEngine.Analytics.AnalyticsResult.Ok;
            // Start, Fail and Complete use Unity's standard level events; the result is kept so
            // one HandleAnalyticsError call covers every branch.
            switch (status)
            {
                case ProgressionStatus.Start:
                    result = UnityEngine.Analytics.AnalyticsEvent.LevelStart(mockLevelName); break;
                case ProgressionStatus.Fail:
                    result = UnityEngine.Analytics.AnalyticsEvent.LevelFail(mockLevelName); break;
                case ProgressionStatus.Complete:
                    result = UnityEngine.Analytics.AnalyticsEvent.LevelComplete(mockLevelName); break;
                default:
                    // Any other status becomes a custom event named "Progress" plus the enum name,
                    // with both contexts sent unjoined under their own keys.
                    this.customLogDictionary.Clear();
                    this.customLogDictionary.Add("context1", progressionContext1);
                    this.customLogDictionary.Add("context2", progressionContext2);
                    result = UnityEngine.Analytics.AnalyticsEvent.Custom("Progress" + status, this.customLogDictionary); 
                    break;
            }
            result.HandleAnalyticsError();
        }

        protected override void _TrackPurchase(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, Dictionary<string, string> additionalInfo = null)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] TrackPurchase {0}, {1}, {2}, {3}, {4}",
                                            currencyCode.Quoted(), amountInCents.Quoted(),
                                            itemType.Quoted(), itemId.Quoted(), cartType.Quoted());

            this.customLogDictionary.Clear();
            // Item and cart type are gathered here along with any extra info, but the transaction
            // call below takes only the item, amount, currency, receipt and signature.
            this.customLogDictionary.Add("itemType", itemType);
            this.customLogDictionary.Add("cartType", cartType);
            if (additionalInfo != null)
                foreach (var kvp in additionalInfo)
                    this.customLogDictionary.Add(kvp.Key, kvp.Value);

            // Decimal division keeps the cents exact: 199 becomes 1.99 and 5 becomes 0.05, where
            // float math could round.
            decimal amountCash = amountInCents / 100.0M;
            // Without a store receipt the receipt and signature arguments are passed as empty
            // strings.
            UnityEngine.Analytics.Analytics.Transaction(itemId, amountCash, currencyCode, "", "").HandleAnalyticsError();
        }

        protected override void _TrackPurchase_GooglePlay(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, string signature, Dictionary<string, string> additionalInfo = null)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] TrackPurchase_Google {0}, {1}, {2}, {3}, {4}, {5}, {6}",
                                            currencyCode.Quoted(), amountInCents.Quoted(),
                                            itemType.Quoted(), itemId.Quoted(), cartType.Quoted(),
                                            receipt.Quoted(), signature.Quoted());

            this.customLogDictionary.Clear();
            this.customLogDictionary.Add("itemType", itemType);
            this.customLogDictionary.Add("cartType", cartType);
            if (additionalInfo != null)
                foreach (var kvp in additionalInfo)
                    this.customLogDictionary.Add(kvp.Key, kvp.Value);

            decimal amountCash = amountInCents / 100.0M;
            // Google Play purchases pass both receipt and signature through to the transaction.
            UnityEngine.Analytics.Analytics.Transaction(itemId, amountCash, currencyCode, 
                                                        receipt, signature).HandleAnalyticsError();
        }

        protected override void _TrackPurchase_iOS(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, Dictionary<string, string> additionalInfo = null)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] TrackPurchase_iOS {0}, {1}, {2}, {3}, {4}, {5}",
                                            currencyCode.Quoted(), amountInCents.Quoted(),
                                            itemType.Quoted(), itemId.Quoted(), cartType.Quoted(), 
                                            receipt.Quoted());

            this.customLogDictionary.Clear();
            this.customLogDictionary.Add("itemType", itemType);
            this.customLogDictionary.Add("cartType", cartType);
            if (additionalInfo != null)
                foreach (var kvp in additionalInfo)
                    this.customLogDictionary.Add(kvp.Key, kvp.Value);

            decimal amountCash = amountInCents / 100.0M;
            // iOS purchases have a receipt but no signature, so the signature argument is an empty
            // string.
            UnityEngine.Analytics.Analytics.Transaction(itemId, amountCash, currencyCode, receipt, "").HandleAnalyticsError();
        }

        protected override void _TrackResourceReceived(string resourceType, float amount, string sourceItemID)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] Received {0}:{1} from {2}",  
                                resourceType.Quoted(), amount.Quoted(), sourceItemID.Quoted());

            var acquisitionType = UnityEngine.Analytics.AcquisitionType.Soft;
            // Only the resource type "premium", in any letter case, counts as a premium
            // acquisition; every other type is soft currency.
            if (resourceType.ToLower() == "premium")
                acquisitionType = UnityEngine.Analytics.AcquisitionType.Premium;
            // The resource type is also passed as the item type, so "Gold" received from
            // "chest_01" is sent as a soft item acquisition of type "Gold".
            UnityEngine.Analytics.AnalyticsEvent.ItemAcquired(acquisitionType, sourceItemID, amount,
                resourceType).HandleAnalyticsError();
        }

        protected override void _TrackResourceSpent(string resourceType, float amount, string purchasedItemID)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] Spent {0}:{1} on {2}",
                                resourceType.Quoted(), amount.Quoted(), purchasedItemID.Quoted());

            var acquisitionType = UnityEngine.Analytics.AcquisitionType.Soft;
            // Same premium test as for received resources, so the two event kinds classify a type
            // the same way.
            if (resourceType.ToLower() == "premium")
                acquisitionType = UnityEngine.Analytics.AcquisitionType.Premium;
            UnityEngine.Analytics.AnalyticsEvent.ItemSpent(acquisitionType, purchasedItemID, 
                amount, resourceType).HandleAnalyticsError();

        }

        protected override void _TrackScore(int score, string progressionContext1, string progressionContext2)
        {
            if (this.onlyTrackErrors) return;

            if (this.detailedLog)
                Debug.LogFormat(this, "[AnalyticsInternal] TrackScore {0}, {1}, {2}",
                                score.Quoted(), progressionContext1.Quoted(), progressionContext2.Quoted());

            this.customLogDictionary.Clear();
            // The score is stored as an int under "value", next to both progression contexts, all
            // in one custom event named "Score".
            this.customLogDictionary.Add("value", score);
            this.customLogDictionary.Add("context1", progressionContext1);
            this.customLogDictionary.Add("context2", progressionContext2);
            UnityEngine.Analytics.AnalyticsEvent.Custom("Score", this.customLogDictionary).HandleAnalyticsError();
        }

        /// Tracks Unity logs as events
        protected override void _TrackUnityLog(ErrorSeverity severity, string message)
        {
            // Skips the tracker's own console lines, including the detailed-log output and
            // HandleAnalyticsError reports, so those lines never come back through here as
            // analytics events.
            if (message.StartsWith("[AnalyticsInternal]"))
                return;
            
            this.customLogDictionary.Clear();

            // Name and number are joined with a space: "Steam" and "1.1 r20" give "Steam 1.1 r20";
            // reserving 3 for the "ver" key caps it at 497 characters.
            string version = UnityAnalyticsTrackerImplementationExtensions.ClampStringLengthForAnalyticsEvent(this.appVersion + " " + this.appVersionNumber, 3);
            if (!string.IsNullOrEmpty(version))
                this.customLogDictionary.Add("ver", version);

            // The limit for the message leaves room for the "ver" key, the version text and the
            // "msg" key. With a 13-character version 19 are reserved, so the message keeps at most
            // 481 characters.
            string clampedMessage = UnityAnalyticsTrackerImplementationExtensions.ClampStringLengthForAnalyticsEvent(message, 3 + version.Length + 3);
            this.customLogDictionary.Add("msg", clampedMessage);
            // The event is named after the severity, so each severity level shows up as its own
            // event carrying the version and message.
            UnityEngine.Analytics.AnalyticsEvent.Custom(severity.ToString(), this.customLogDictionary).HandleAnalyticsError();
        }

        #endregion
    }
}
