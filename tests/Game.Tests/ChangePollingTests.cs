/*
 * The pollers check a value on a VisualElement's schedule every 100 and call back with the value
 * when it differs from the last one reported. The first poll always reports the starting value.
 * Cancel stops any further reports.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

public class ChangePollingTests : WorldTest
{
    [Fact]
    public void ConditionChangesAreReportedOnceUntilCancelled()
    {
        var condition = false;
        var reports = new List<bool>();
        var predicate = new ConditionChangedPredicate(new VisualElement(), () => condition, reports.Add, 100);

        Host.Frames(2);
        // The first poll reports the starting false even though nothing changed.
        Assert.Equal(new[] { false }, reports);
        Host.Frames(12);
        Assert.Equal(new[] { false }, reports);

        condition = true;
        Host.Frames(12);
        Assert.Equal(new[] { false, true }, reports);

        predicate.Cancel();
        condition = false;
        Host.Frames(12);
        Assert.Equal(new[] { false, true }, reports);
    }

    [Fact]
    public void ReferenceChangesAreReportedOnceUntilCancelled()
    {
        object current = null;
        var first = new object();
        var reports = new List<object>();
        // The type name is spelled as the code declares it.
        var predicate = new ObjectRefenceChangedPredicate<object>(new VisualElement(), () => current, reports.Add, 100);

        Host.Frames(12);
        Assert.Equal(new object[] { null }, reports);

        current = first;
        Host.Frames(12);
        Assert.Equal(new[] { null, first }, reports);
        Host.Frames(12);
        // The same reference is not reported a second time.
        Assert.Equal(2, reports.Count);

        predicate.Cancel();
        current = null;
        Host.Frames(12);
        Assert.Equal(2, reports.Count);
    }
}

public class UniqueGameObjectByNameTests : WorldTest
{
    [Fact]
    public void ASecondActiveObjectOfTheSameNameRemovesItself()
    {
        // Only active objects count: the inactive "Other" does not make the later active "Other"
        // remove itself. Destroyed objects compare equal to null through Unity's overloaded ==.
        var first = new GameObject("Application");
        first.AddComponent<UniqueGameObjectByName>();
        var inactive = new GameObject("Other");
        inactive.SetActive(false);
        inactive.AddComponent<UniqueGameObjectByName>();
        var second = new GameObject("Application");
        second.AddComponent<UniqueGameObjectByName>();
        var other = new GameObject("Other");
        other.AddComponent<UniqueGameObjectByName>();

        Assert.False(first == null);
        Assert.True(second == null);
        Assert.False(other == null);
    }
}
