/*
 * Switches the menu input focuser on and off. Rewired ShowIngameMenu enables it, Start disables
 * it, and a change of the Ingame service into Idle or Tutorial also disables it. Each request
 * restarts a coroutine that applies the change at the end of the frame, so the last request in a
 * frame wins. Enabling the focuser pushes it onto the input focus stack, and disabling removes it.
 */
using System.Collections;
using TordeRel;
using TordeRel.Coroutines.CustomCoroutines;
using UnityEngine;

public class IngameMenuGuiFocusEnabler : InitializationBehaviour
{
    private InputFocusStack_Menu inputFocuser;
    private Rewired.Player player;
    private bool focuserEnabled;
    private Ingame _ingame;
    private CoroutineEx focusCo;

    protected override IEnumerable AwakeEx()
    {
        yield return InitializationBehaviour.WaitAll(
            base.AwakeEx(),
            GetService(out _ingame, null, false, true, true),
            GetService(out inputFocuser, null, false, true, true)
        );

        player = Rewired.ReInput.players.GetPlayer(0);
    }

    protected override void OnEnableEx()
    {
        player.AddInputEventDelegate(ToggleMenuOn, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "ShowIngameMenu");
        player.AddInputEventDelegate(ToggleMenuOff, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Start");
        base.OnEnableEx();
    }

    protected override void OnDisableEx()
    {
        player.RemoveInputEventDelegate(ToggleMenuOn, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "ShowIngameMenu");
        player.RemoveInputEventDelegate(ToggleMenuOff, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, "Start");
        // Stopping the pending coroutine keeps a queued toggle from landing after this component
        // was disabled.
        ResetCo();
        base.OnDisableEx();
    }

    private void ToggleMenuOff(Rewired.InputActionEventData data)
    {
        SetFocuser(false);
    }

    private void ToggleMenuOn(Rewired.InputActionEventData data)
    {
        SetFocuser(true);
    }

    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();
        // Reacts only when the Ingame service itself changed, not to changes of the focuser
        // service.
        if (HasChanged(_ingame))
        {
            var state = _ingame.currentState;
            if (state == Ingame.State.Idle || state == Ingame.State.Tutorial)
            {
                SetFocuser(false);
            }
        }
    }

    void SetFocuser(bool focus)
    {
        ResetCo();
        focusCo = StartCoroutine(FocusCo(focus));
    }

    private void ResetCo()
    {
        if (focusCo != null)
        {
            focusCo.Stop();
            focusCo = null;
        }
    }

    IEnumerable FocusCo(bool focus)
    {
        // Waiting for the end of the frame lets every input handler of this frame run under the
        // old focus state before it switches.
        yield return new WaitForEndOfFrame();
        // Already in the requested state, so enabled is not written again.
        if (focus && inputFocuser.enabled) yield break;
        if (!focus && !inputFocuser.enabled) yield break;
        inputFocuser.enabled = focus;
    }
}
