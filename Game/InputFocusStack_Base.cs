/*
 * Keeps a static stack of enabled focusers in which only the top one has focus. Enabling an
 * instance unfocuses the current top, pushes itself and takes focus, which also switches the
 * Rewired controller maps. Disabling gives up focus, removes the instance wherever it sits in the
 * stack and refocuses the new top if needed.
 */
using System.Collections.Generic;
using System.Linq;
using TordeRel;

public class InputFocusStack_Base : InitializationBehaviour
{
    /// <summary>
    /// Shared by every instance of this class and its subclasses; entries are removed only in
    /// OnDisableEx.
    /// </summary>
    public static List<InputFocusStack_Base> inputFocusers = new List<InputFocusStack_Base>();

    public string rewiredControllerMap = "Menu";

    private bool _hasFocus;

    public bool HasFocus
    {
        get
        {
            return _hasFocus;
        }
        // Raises SetChanged only on an actual change, so listeners such as focus visibility
        // components see each transition once.
        private set {
            if (value == _hasFocus) return;
            _hasFocus = value;
            SetChanged();
        }
    }

    protected virtual void OnFocus()
    {

    }
    protected virtual void OnUnFocus()
    {

    }

    void Focus()
    {
        HasFocus = true;
        if (RewiredControllerMapHandler.DoesSingletonInstanceExist())
        {
            RewiredControllerMapHandler.instance.SetControllerMaps(rewiredControllerMap);
        }
        OnFocus();
    }

    protected void UnFocus()
    {
        HasFocus = false;
        OnUnFocus();
    }

    protected override void OnEnableEx()
    {
        base.OnEnableEx();
        if (inputFocusers.Count != 0) inputFocusers.Last().UnFocus();
        inputFocusers.Add(this);
        Focus();
    }

    protected override void OnDisableEx()
    {
        base.OnDisableEx();
        if (HasFocus) UnFocus();
        inputFocusers.Remove(this);
        // When the removed instance was not the top, the top still has focus and is not refocused,
        // so the maps are not switched again.
        if (inputFocusers.Count != 0 && !inputFocusers.Last().HasFocus)
        {
            inputFocusers.Last().Focus();
        }
    }

}
