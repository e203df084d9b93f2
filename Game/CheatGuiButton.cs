/*
 * Button that, once the CheatGui and Cheat services are obtained in AwakeEx, sets the cheat GUI's
 * enabled state from Cheat.allowGui on each click.
 */
using System.Collections;
using TordeRel;
using TordeRel.CheatGui;

public class CheatGuiButton : CSButton
{
    CheatGui cheatGui;
    Cheat cheat;

    protected override IEnumerable AwakeEx()
    {
        yield return InitializationBehaviour.WaitAll(base.AwakeEx(),
            GetService(out cheatGui),
            GetService(out cheat));
    }

    protected override void OnClicked()
    {
        cheatGui.enabled = cheat.allowGui;
    }
}
