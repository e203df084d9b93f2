public enum NativeInputButtonEvent
{
    /// <summary>
    /// Down is 0, the unset default.
    /// </summary>
    Down = 0,
    Up
}

public enum NativeInputEvent
{
    Undefined = 0,
    BeginMove,
    Move,
    EndMove,
    BeginHover,
    MoveHover,
    EndHover
}

public enum SPenMotionEventType
{
    Eraser = 0,
    Pen,
    Finger,
    ButtonUp,
    ButtonDown,
    HoverButtonUp,
    HoverButtonDown,
    Hover
}

/// <summary>
/// The action of a pen's motion event, by the number Android's MotionEvent gives it.
/// </summary>
public enum SPenMotionEventAction
{
    Down = 0,
    Up,
    Move,
    Cancel
}
