using UnityEngine;
using UnityEngine.Analytics;
using TordeRel;

/// <summary>
/// Helpers shared by the analytics tracker.
/// </summary>
static class UnityAnalyticsTrackerImplementationExtensions
{
    /// <summary>
    /// Cuts a string so it fits the 500-character budget minus seed, and optionally also
    /// maxLengthForMessage. For example, a 600-character message with seed 3 keeps 497 characters,
    /// or 100 when the maximum is 100. The value -1 means no extra maximum.
    /// </summary>
    public static string ClampStringLengthForAnalyticsEvent(this string message, int seed, int maxLengthForMessage = -1)
    {
        int metadataSize = 500 - seed;
        if (message.Length <= metadataSize && (maxLengthForMessage == -1 || message.Length <= maxLengthForMessage))
        {
            return message;
        }

        if (maxLengthForMessage > -1)
        {
            metadataSize = Mathf.Min(metadataSize, maxLengthForMessage);
        }

        // If seed is above 500, metadataSize is negative and Substring throws.
        return message.Substring(0, metadataSize);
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
