using System.Collections;
using UnityEngine;
using TordeRel;

/// <summary>
/// Show controls visibility.
/// 
/// Show or hides controls, depending on Ingame showControls.
/// </summary>
public class ShowControlsVisibility : Visibility
{

    Ingame service;
    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(base.AwakeEx());
        // Waiting one frame lets Ingame register itself before the lookup.
        yield return new WaitForEndOfFrame();
        yield return WaitAll(
            GetService(out service, null, false, true, true)
        );
    }

    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();
        SetVisible(service.showControls);
    }
}
