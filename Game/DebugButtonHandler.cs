/*
 * Concrete ButtonHandler that logs each press, enter and exit callback with the button's
 * GameObject name.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/DebugButtonHandler")]
public class DebugButtonHandler : ButtonHandler {
	public override void OnButtonPressed(Button button) {
		Debug.Log("Button '" + button.name + "' pressed");
	}
	
	public override void OnButtonEntered(Button button) {
		Debug.Log("Button '" + button.name + "' entered");
	}
	
	public override void OnButtonExited(Button button) {
		Debug.Log("Button '" + button.name + "' exited");
	}
}
