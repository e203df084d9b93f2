// Part of the Unity engine stand-in: Unity Analytics. Events are written as lines to
// Analytics.txt under Application.persistentDataPath; nothing is sent anywhere.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, AnalyticsDisabled = 2 }
    public enum AcquisitionType { Soft = 0, Premium = 1 }

    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        /// <summary>
        /// Always false here, whereas Unity reports whether the player has opted out of data
        /// collection.
        /// </summary>
        public static bool playerOptedOut { get { return false; } }

        /// <summary>
        /// Unity uses receiptPurchaseData and signature for receipt verification; this stub ignores
        /// both and logs only amount and currency.
        /// </summary>
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            return Write("transaction", productId, new Dictionary<string, object> { { "amount", amount }, { "currency", currency } });
        }

        internal static AnalyticsResult Write(string kind, string name, IDictionary<string, object> eventData)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            var fields = eventData == null ? "" : string.Concat(eventData.OrderBy(p => p.Key, System.StringComparer.Ordinal)
                .Select(p => "\t" + p.Key + "=" + System.Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Analytics.txt"), kind + "\t" + name + fields + "\n");
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) { return Analytics.Write("custom", eventName, eventData); }
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) { return Analytics.Write("level_start", levelName, eventData); }
        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) { return Analytics.Write("level_complete", levelName, eventData); }
        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null) { return Analytics.Write("level_fail", levelName, eventData); }

        public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, IDictionary<string, object> eventData = null)
        {
            return Analytics.Write("item_acquired", itemId, Item(currencyType, transactionContext, amount, eventData));
        }

        public static AnalyticsResult ItemSpent(AcquisitionType currencyType, string transactionContext, float amount, string itemId, IDictionary<string, object> eventData = null)
        {
            return Analytics.Write("item_spent", itemId, Item(currencyType, transactionContext, amount, eventData));
        }

        static IDictionary<string, object> Item(AcquisitionType currencyType, string transactionContext, float amount, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            data["currency_type"] = currencyType;
            data["transaction_context"] = transactionContext;
            data["amount"] = amount;
            return data;
        }
    }
}
