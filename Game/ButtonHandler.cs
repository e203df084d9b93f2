/*
 * Abstract receiver that Button looks for among its ancestors and sends press, enter and exit
 * callbacks to.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/ButtonPressHandler")]
public abstract class ButtonHandler : TordeRel.InitializationBehaviour
{
	public abstract void OnButtonPressed(Button button);

	public abstract void OnButtonEntered(Button button);

	public abstract void OnButtonExited(Button button);
}
