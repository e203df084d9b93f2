/*
 * Lets a Unity UI button be pressed through the RewiredButton flow: AwakeEx finds the button after
 * base setup, CanBePressed checks its state and menu focus, and PressButtonExt runs its click
 * listeners.
 */
using System.Collections;
using TordeRel;
using Rewired;
using UnityEngine;
using UIButton = UnityEngine.UI.Button;

public class RewiredActionButton_UnityUI : RewiredButton
{
    public UIButton button { get; private set; }

    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(base.AwakeEx());
        // Assigned only after the base setup finishes; until then button is null and CanBePressed
        // returns false.
        button = GetComponent<UIButton>();
    }

    public override bool CanBePressed
    {
        get
        {
            if (button == null)
            {
                return false;
            }
            if (!button.gameObject.activeInHierarchy)
            {
                return false;
            }
            if (!button.enabled)
            {
                return false;
            }
            // A non-interactable uGUI button cannot be pressed.
            if (!button.interactable)
            {
                return false;
            }

            // No collider or on-screen check follows, so focus is the last gate.
            if (!(inputFocuser.HasFocus || AdditionalFocuserInFocus()))
            {
                return false;
            }

            return true;
        }
    }
    
    protected override void PressButtonExt()
    {
        button.onClick?.Invoke();
    }

    public override Vector2 GetButtonHighlightSize()
    {
        // Zero size: these buttons show no highlight box.
        return Vector2.zero;
    }
}
