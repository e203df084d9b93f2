/*
 * Turns off the menu's automatic button search while the world map slides and clears any bound
 * selected button, then turns search back on once the slide ends or the component is disabled.
 */
using UnityEngine;
using System.Collections;
using TordeRel;


public class WorldMapMoverPreventAutosearchNewControllerButton : InitializationBehaviour
{
    [SerializeField]
    private WorldMapMover mover;

    [Injected]
    private InputFocusStack_Menu inputFocuser;
    [Injected]
    private SelectedRewiredButtonBinding selectedRewiredButtonBinding;
    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(
            base.AwakeEx(),
            GetService(out inputFocuser),
            GetService(out selectedRewiredButtonBinding));
    }
    private void Update()
    {
        if (mover.moving)
        {
            inputFocuser.autoSearchButton = false;
            if(selectedRewiredButtonBinding.IsBound)
                selectedRewiredButtonBinding.SetImmediate(null);
        }
        else
        {
            inputFocuser.autoSearchButton = true;
        }
    }

    protected override void OnDisableEx()
    {
        base.OnDisableEx();
        // Without this, disabling during a slide would leave automatic search off.
        inputFocuser.autoSearchButton = true;
    }
}
