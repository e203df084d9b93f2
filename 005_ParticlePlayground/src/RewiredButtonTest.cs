using Rewired;
using UnityEngine;

/// <summary>
/// Logs every action pressed by player 0, for input checks.
/// </summary>
public class RewiredButtonTest : MonoBehaviour
{
    Player player;

    void OnEnable()
    {
        player = ReInput.players.GetPlayer(0);
        // Each enable adds the delegate again and nothing removes it, so repeated enables log a
        // press more than once.
        player.AddInputEventDelegate(OnInput, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed);
    }

    void OnInput(InputActionEventData obj)
    {
        Debug.Log("Pressed: " + obj.actionName);
    }
}
