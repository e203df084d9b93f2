using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TordeRel;

/// <summary>
/// Target platform visibility.
/// 
/// Visibility dependent on current platform.
/// </summary>
public class TargetPlatformVisibility : Visibility
{
    public List<PlatformHelper.Platform> visibleOn = new List<PlatformHelper.Platform> ();
    
    protected override IEnumerable AwakeEx()
    {
        yield return base.AwakeEx();

        // Evaluated once at start; the platform cannot change at runtime.
        SetVisible(visibleOn.Contains(PlatformHelper.GetPlatform(Application.platform)));
    }
}
