using System.Collections.Generic;
using TordeRel;

/// <summary>
/// Shows its object only while the GameInputController's current state appears in visibleOn.
/// </summary>
public class CurrentBuildingStateVisibility : Visibility<GameInputController>
{
	public List<GameInputController.State> visibleOn;

	protected override void OnServiceChanged()
	{
		base.OnServiceChanged();
		SetVisible(visibleOn.Contains(service.currentState));
	}
}
