/*
 * Builds a Tracker by hand with one active and one disabled analytics implementation, then reads
 * the lines the active one writes to Analytics.txt under the data path. Initialization first
 * writes a line with the app version, so every expected list starts with it, and the disabled
 * implementation must add nothing. The remaining tests call Tracker's static helpers that group
 * values into labelled ranges, convert currencies and shorten text for events.
 */
using System.Collections.Generic;
using System.IO;
using TordeRel;
using TordeRel.Tracker;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

public class TrackerTests : WorldTest
{
    private UnityAnalyticsTrackerImplementation implementation;

    private string[] AnalyticsLines()
    {
        var path = Path.Combine(DataPath, "Analytics.txt");
        // No file means nothing was tracked, so the result is an empty array.
        return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
    }

    private void StartTracker(bool onlyTrackErrors = false)
    {
        var trackerObject = new GameObject("Tracker");
        trackerObject.AddComponent<Tracker>();
        var child = new GameObject("UnityAnalytics");
        // The child stays inactive while its fields are set, so its activation hooks see the
        // finished settings when SetActive(true) runs.
        child.SetActive(false);
        child.transform.SetParent(trackerObject.transform);
        implementation = child.AddComponent<UnityAnalyticsTrackerImplementation>();
        implementation.appVersion = "Steam";
        implementation.appVersionNumber = "1.1";
        implementation.onlyTrackErrors = onlyTrackErrors;
        child.SetActive(true);
        var disabled = new GameObject("Disabled").AddComponent<UnityAnalyticsTrackerImplementation>();
        disabled.appVersion = "Disabled";
        disabled.enabled = false;
        disabled.transform.SetParent(trackerObject.transform);
        // Runs only after both implementations are parented under the tracker object.
        Tracker.Initialize();
    }

    [Fact]
    public void EveryKindOfEventReachesTheAnalytics()
    {
        StartTracker();
        Tracker.TrackEvent("Built");
        Tracker.TrackEvent("Budget", 2.5f);
        Tracker.TrackEvent("Level", new Dictionary<string, string> { { "region", "1" } });
        Tracker.TrackError("broken", ErrorSeverity.Warning);
        // The price is given in cents: 1999 becomes amount=19.99.
        Tracker.TrackPurchase("EUR", 1999, "Credits", "credits.small", "Shop");
        Tracker.TrackProgress(ProgressionStatus.Start, "Region1", "Level3");
        // Undefined is written as a custom ProgressUndefined event, and the null second context is
        // written as an empty value.
        Tracker.TrackProgress(ProgressionStatus.Undefined, "Region1", null);
        Tracker.TrackScore(42, "Region1", "Level3");
        Tracker.TrackResourceReceived("Premium", 5, "pack");
        Tracker.TrackResourceSpent("coins", 3, "hint");

        Assert.Equal(new[]
        {
            "custom\tSteam",
            "custom\tBuilt",
            "custom\tBudget\tvalue=2.5",
            "custom\tLevel\tregion=1",
            "custom\tWarning\tmsg=broken\tver=Steam 1.1",
            "transaction\tcredits.small\tamount=19.99\tcurrency=EUR",
            "level_start\tRegion1Level3",
            "custom\tProgressUndefined\tcontext1=Region1\tcontext2=",
            "custom\tScore\tcontext1=Region1\tcontext2=Level3\tvalue=42",
            "item_acquired\tResource\tamount=5\tcurrency_type=Premium\ttransaction_context=pack".Replace("Resource", "Premium"),
            "item_spent\tcoins\tamount=3\tcurrency_type=Soft\ttransaction_context=hint",
        }, AnalyticsLines());
    }

    [Fact]
    public void TrackingPausesWhileDisabledAndOnlyErrorsWhenAsked()
    {
        StartTracker(true);
        // Disables stack: after two, one enable is not enough, and the error sent meanwhile is
        // lost. Only further enables resume tracking.
        Tracker.DisableTracking();
        Tracker.DisableTracking();
        Tracker.EnableTracking();
        Assert.False(Tracker.isTracking);
        Tracker.TrackError("lost");
        Tracker.EnableTracking();
        Tracker.EnableTracking();
        Assert.True(Tracker.isTracking);

        // With onlyTrackErrors the event is dropped, and only the error follows the version line.
        Tracker.TrackEvent("skipped");
        Tracker.TrackError("kept");
        Assert.Equal(new[] { "custom\tSteam", "custom\tError\tmsg=kept\tver=Steam 1.1" }, AnalyticsLines());
    }

    [Fact]
    public void ErrorLogsAreTrackedOnce()
    {
        StartTracker();
        // A repeated error adds one line and a warning adds none, so the file holds the version
        // line and a single error.
        Debug.LogError("Something failed");
        Debug.LogError("Something failed");
        Debug.LogWarning("Only a warning");

        var lines = AnalyticsLines();
        Assert.Equal(2, lines.Length);
        Assert.StartsWith("custom\tError\tmsg=Something failed", lines[1]);
    }

    [Fact]
    public void DistributionsGroupValuesIntoRanges()
    {
        // With 100 and 2, the value 5 falls in the range labelled '1-9'; 100 and above, and
        // negatives, get open-ended labels.
        Assert.Equal(1, Tracker.DiscreteLogarithmicDistribution(5, 100, 2));
        Assert.Equal("1-9", Tracker.DiscreteLogarithmicDistributionRange(5, 100, 2));
        Assert.Equal(">=100", Tracker.DiscreteLogarithmicDistributionRange(100, 100, 2));
        Assert.Equal("<0", Tracker.DiscreteLogarithmicDistributionRange(-1, 100, 2));
        // Splitting 0 to 100 into 4 gives steps of 25. So 30 falls in '25-49' and returns its
        // lower bound 25, 150 is clamped to 100, and 5 under a minimum of 10 is labelled '<10'.
        Assert.Equal(25, Tracker.DiscreteLinearDistribution(30, 0, 100, 4));
        Assert.Equal("25-49", Tracker.DiscreteLinearDistributionRange(30, 0, 100, 4));
        Assert.Equal("0-3", Tracker.DiscreteLinearDistributionRange(3, 0, 10, 3));
        Assert.Equal("<10", Tracker.DiscreteLinearDistributionRange(5, 10, 100, 4));
        Assert.Equal(100, Tracker.DiscreteLinearDistribution(150, 0, 100, 4));
    }

    [Fact]
    public void CurrenciesConvertThroughUsd()
    {
        // Codes match regardless of case, so 10 'eur' gives 12.74 USD; an unknown code on either
        // side gives 0.
        Assert.Equal(12.74, CurrencyConverter.Convert(10, "eur", "USD"), 6);
        Assert.Equal(0.0, CurrencyConverter.Convert(10, "EUR", "XYZ"));
        Assert.Equal(0.0, CurrencyConverter.Convert(10, "XYZ", "USD"));
    }

    [Fact]
    public void LongTextsAreCutForAnalyticsEvents()
    {
        var text = new string('x', 600);
        // 600 characters come back 497 long by default and exactly 100 long when 100 is passed;
        // text under the limit is returned unchanged.
        Assert.Equal(497, text.ClampStringLengthForAnalyticsEvent(3).Length);
        Assert.Equal(100, text.ClampStringLengthForAnalyticsEvent(3, 100).Length);
        Assert.Equal("short", "short".ClampStringLengthForAnalyticsEvent(3));
    }
}
