/*
 * Polls a boolean predicate on a UI Toolkit element's scheduler every pollIntervalMs and calls the
 * callback only when the result differs from the previous poll, until Cancel stops the schedule.
 */
using System;
using UnityEngine.UIElements;

public class ConditionChangedPredicate
{
    private event Func<bool> predicate;

    private event Action<bool> conditionChangedCallback;

    private bool initialized;

    private bool lastValue;

    private IVisualElementScheduledItem scheduleItem;

    public ConditionChangedPredicate(VisualElement scheduleElement, Func<bool> predicate,
        Action<bool> conditionChangedCallback, int pollIntervalMs = 100)
    {
        this.predicate = predicate;
        this.conditionChangedCallback = conditionChangedCallback;
        initialized = true;

        // Seeding with the inverse of a first evaluation makes the first poll report the current
        // value, unless the predicate flipped before that poll ran.
        lastValue = !predicate.Invoke();
        scheduleItem = scheduleElement.schedule.Execute(Check);
        scheduleItem.Every(pollIntervalMs);
        scheduleItem.Until(() => initialized == false);
    }

    public void Check()
    {
        if (!initialized) return;

        var value = predicate.Invoke();

        if (value == lastValue) return;

        lastValue = value;

        conditionChangedCallback.Invoke(value);
    }

    public void Cancel()
    {
        initialized = false;
    }
}
