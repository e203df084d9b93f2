/*
 * Tracks which pointer type the player last used. It listens to every input event of Rewired
 * player 0 and writes MOUSE, TOUCH or CONTROLLER into the shared PointerTypeManager service. The
 * delegate is added only after AwakeEx has obtained that service, and is removed on destroy.
 */
using System.Collections;
using UnityEngine;
using TordeRel;
using UnityEngine.EventSystems;
using Rewired;

public class RewiredPointerTypeSetter : InitializationBehaviour {

    PointerTypeManager pointerTypeManager;

    Rewired.Player player;

    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(base.AwakeEx(), GetService(out pointerTypeManager));
        player = ReInput.players.GetPlayer(0);

        player.AddInputEventDelegate(InputGiven, UpdateLoopType.Update);

        // Turns off touch-to-mouse simulation in both Unity and Rewired, so touches are not
        // delivered as mouse input.
        Input.simulateMouseWithTouches = false;
        ReInput.touch.simulateMouseWithTouches = false;
    }

    protected override void OnDestroyEx()
    {
        base.OnDestroyEx();
        if (player != null)
            player.RemoveInputEventDelegate(InputGiven);
    }

    void InputGiven(Rewired.InputActionEventData data)
    {
        var sources = data.GetCurrentInputSources();
        // Only the first current input source decides the type.
        if (sources == null || sources.Count == 0) return;

        switch (sources[0].controllerType)
        {
            case ControllerType.Keyboard:
                pointerTypeManager.lastPointerType = PointerTypeManager.PointerType.MOUSE;
                break;
            case ControllerType.Mouse:
                // A pen arrives as a mouse but counts as touch. Plain mouse input sets MOUSE only
                // while no finger is on the screen; otherwise the previous type stays.
                if (DeviceInput.IsUsingPen())
                {
                    pointerTypeManager.lastPointerType = PointerTypeManager.PointerType.TOUCH;
                    return;
                }
                if (Input.touchCount == 0)
                {
                    pointerTypeManager.lastPointerType = PointerTypeManager.PointerType.MOUSE;
                }
                break;
            case ControllerType.Joystick:
                pointerTypeManager.lastPointerType = PointerTypeManager.PointerType.CONTROLLER;
                break;
            case ControllerType.Custom:
                break;
            default:
                break;
        }
    }
}
