/*
 * Base for buttons driven by a Rewired action, by focus navigation, or both. AwakeEx resolves the
 * menu focuser, each named additional focuser and player 0. Enable and disable then add or remove
 * the action listener and the focuser registration according to buttonType. Both routes to a
 * press, the action event and PressExt, are gated by CanBePressed before calling the subclass's
 * PressButtonExt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TordeRel;
using TordeRel.Extensions;
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class RewiredButton : InitializationBehaviour
{
    /// <summary>
    /// Flags combine: a value of 3 both listens on the action and is navigable.
    /// </summary>
    [FlagsAttribute]
    public enum ButtonType
    {
        ListenOnAction = 1,
        Navigateable = 2
    }

    public string action;
    private Player player;
    [EnumFlags]
    public ButtonType buttonType = ButtonType.ListenOnAction;

    [FormerlySerializedAs("focusOverride")]
    public Transform focusObjectPositionOverride;

    public int priority = 0;

    [NonSerialized, Injected]
    public InputFocusStack_Menu inputFocuser;

    public List<string> additionalAllowedInputFocuserForAction;
    private List<InputFocusStack_Base> additionalAllowedActiveFocuserForAction = new List<InputFocusStack_Base>();

    public abstract bool CanBePressed { get; }
    public UnityEngine.Vector3 position
    {
        get
        {
            if (focusObjectPositionOverride != null)
            {
                return focusObjectPositionOverride.position;
            }
            return transform.position;
        }
    }

    protected override IEnumerable AwakeEx()
    {
        // Additional focusers are resolved one at a time in list order; null or empty names are
        // skipped.
        yield return WaitAll(base.AwakeEx(), GetService<InputFocusStack_Menu>(out inputFocuser, null, false, true, false));
        int index = 0;
        while (index < additionalAllowedInputFocuserForAction.Count)
        {
            var focuserName = additionalAllowedInputFocuserForAction[index];
            if (!string.IsNullOrEmpty(focuserName))
            {
                yield return GetService<InputFocusStack_Base>(out var focuser, focuserName, false, true, false);
                additionalAllowedActiveFocuserForAction.Add(focuser);
            }
            index++;
        }

        // Set only here; OnEnableEx and OnDisableEx use it.
        player = ReInput.players.GetPlayer(0);
    }

    protected override void OnEnableEx()
    {
        base.OnEnableEx();
        if (buttonType.HasFlag(ButtonType.ListenOnAction))
        {
            // Only ButtonJustPressed events for the named action reach OnAction.
            player.AddInputEventDelegate(OnAction, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, action);
        }
        if (buttonType.HasFlag(ButtonType.Navigateable))
        {
            inputFocuser.RegisterButton(this);
        }
    }

    protected override void OnDisableEx()
    {
        base.OnDisableEx();
        if (buttonType.HasFlag(ButtonType.ListenOnAction))
        {
            player.RemoveInputEventDelegate(OnAction, UpdateLoopType.Update, action);
        }
        if (buttonType.HasFlag(ButtonType.Navigateable))
        {
            inputFocuser.UnRegisterButton(this);
        }
    }

    /// <summary>
    /// True if any additional focuser has focus; with an empty list it is false.
    /// </summary>
    protected bool AdditionalFocuserInFocus()
    {
        for (int i = 0; i < additionalAllowedActiveFocuserForAction.Count; i++)
        {
            if (additionalAllowedActiveFocuserForAction[i].HasFocus)
            {
                return true;
            }
        }
        return false;
    }

    void OnAction(InputActionEventData data)
    {
        if (!buttonType.HasFlag(ButtonType.ListenOnAction) || !CanBePressed)
        {
            return;
        }

        PressButtonExt();
    }

    public void PressExt()
    {
        if (CanBePressed)
        {
            PressButtonExt();
        }
    }

    protected abstract void PressButtonExt();

    public abstract Vector2 GetButtonHighlightSize();
}
