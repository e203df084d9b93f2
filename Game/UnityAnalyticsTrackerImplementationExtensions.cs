using UnityEngine;
using UnityEngine.Analytics;
using TordeRel;

/// <summary>
/// Helpers shared by the analytics tracker.
/// </summary>
static class UnityAnalyticsTrackerImplementationExtensions
{
    /// <summary>
    /// Cuts a string so it fits the 500-character budget minus reservedLength, and optionally also
    /// maxLengthForMessage. For example, a 600-character message with 3 reserved keeps 497 characters,
    /// or 100 when the maximum is 100. The value -1 means no extra maximum.
    /// </summary>
    public static string ClampStringLengthForAnalyticsEvent(this string message, int reservedLength, int maxLengthForMessage = -1)
    {
        int maxLength = 500 - reservedLength;
        if (message.Length <= maxLength && (maxLengthForMessage == -1 || message.Length <= maxLengthForMessage))
        {
            return message;
        }

        if (maxLengthForMessage > -1)
        {
            maxLength = Mathf.Min(maxLength, maxLengthForMessage);
        }

        // If reservedLength is above 500, maxLength is negative and Substring throws.
        return message.Substring(0, maxLength);
    }

    public static void HandleAnalyticsError(this AnalyticsResult result)
    {
        if (result != AnalyticsResult.Ok)
        {
            // This prefix lets _TrackUnityLog recognize its own error lines and skip them.
            Debug.LogError("[AnalyticsInternal]: " + result);
        }
    }
}
