/*
 * Logs each Rewired action that player 0 has just pressed, via a delegate that is added on enable
 * and removed on disable.
 */
using Rewired;
using UnityEngine;

public class RewiredButtonTest : MonoBehaviour
{
    Player player;

    void OnEnable()
    {
        player = ReInput.players.GetPlayer(0);
        player.AddInputEventDelegate(OnInput, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed);
    }

    void OnDisable()
    {
        // Removing the delegate stops log calls while the component is disabled.
        player.RemoveInputEventDelegate(OnInput);
    }

    void OnInput(InputActionEventData data)
    {
        Debug.Log("Pressed: " + data.actionName);
    }
}
