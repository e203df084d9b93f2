/*
 * Shows its target only when the Cheat service allows the GUI, re-checking each time the service
 * reports a change.
 */
using System.Collections;
using TordeRel;

public class IsCheatGuiAllowedVisibility : Visibility 
{
    Cheat cheat;
    
	protected override IEnumerable AwakeEx()
	{
		return InitializationBehaviour.WaitAll(base.AwakeEx(),
            GetService(out cheat));
	}

    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();
        SetVisible(cheat.allowGui);
    }
}
