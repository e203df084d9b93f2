/*
 * Polls a selector on a UI Toolkit element's scheduler and passes the selected object to the
 * callback whenever it is a different reference from the last poll, until Cancel stops the
 * schedule.
 */
using System;
using UnityEngine.UIElements;

public class ObjectRefenceChangedPredicate<T> where T : class
{
    private event Func<T> objectSelector;

    private event Action<T> referenceChangedCallback;

    private bool initialized;
    private bool initialChecked;

    private T lastObjectReference;

    private IVisualElementScheduledItem scheduleItem;

    public ObjectRefenceChangedPredicate(VisualElement scheduleElement, Func<T> objectSelector,
        Action<T> referenceChangedCallback, int pollIntervalMs = 100)
    {
        this.referenceChangedCallback = referenceChangedCallback;
        this.objectSelector = objectSelector;
        initialized = true;

        scheduleItem = scheduleElement.schedule.Execute(Check);
        scheduleItem.Every(pollIntervalMs);
        scheduleItem.Until(() => initialized == false);
    }

    public void Check()
    {
        if (!initialized) return;

        var value = objectSelector.Invoke();

        // With T constrained only to class, == compares references, so a distinct but equal object
        // still counts as a change; initialChecked lets the first poll report even a null result.
        if (value == lastObjectReference && initialChecked) return;

        initialChecked = true;

        lastObjectReference = value;

        referenceChangedCallback.Invoke(value);
    }

    public void Cancel()
    {
        initialized = false;
    }
}
