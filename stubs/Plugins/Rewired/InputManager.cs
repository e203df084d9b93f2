// Stand-in for Rewired's input manager object, which reads the devices each frame: here only the
// mouse, whose move is input from a mouse for every player.
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        private Vector3 lastMousePosition;

        private void Awake()
        {
            lastMousePosition = Input.mousePosition;
        }

        private void Update()
        {
            if (Input.mousePosition == lastMousePosition) return;
            lastMousePosition = Input.mousePosition;
            foreach (var player in ReInput.players.AllPlayers)
            {
                player.Raise("MouseMove", InputActionEventType.AxisActive, 1, ControllerType.Mouse);
            }
        }
    }
}
