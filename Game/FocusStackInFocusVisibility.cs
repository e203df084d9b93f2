/*
 * Shows its object only while the InputFocusStack_Base service has focus.
 */
using TordeRel;

public class FocusStackInFocusVisibility : Visibility<InputFocusStack_Base> {
	protected override void OnServiceChanged ()
	{
		base.OnServiceChanged ();
		SetVisible(service.HasFocus);
	}
}
