using System.Collections;
using UnityEngine;

/// <summary>
/// The savegame slots, shown while the level is in its Save or Load state. A slot's button, named
/// after its savegame ("Savegame2.bridge"), saves the bridge to it or loads it from there; an
/// empty slot cannot be loaded. Then, or with "CancelButton", building goes on.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/SavegameMenuButtonHandler")]
public class SavegameMenuButtonHandler : ButtonHandler
{
    private Ingame ingame;

    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(base.AwakeEx(), GetService(out ingame));
    }

    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();
        transform.SetChildrenActive(ingame.currentState == Ingame.State.Save || ingame.currentState == Ingame.State.Load);
    }

    public override void OnButtonPressed(Button button)
    {
        int region = RegionLoader.Instance.currentRegion;
        int level = LevelLoader.Instance.currentLevel;
        var savegames = SavegameController.Instance;
        for (int slot = 0; slot < SavegameController.SAVEGAME_COUNT; slot++)
        {
            if (button.name != SavegameController.GetSavegameIdentifier(slot)) continue;
            if (ingame.currentState == Ingame.State.Save)
            {
                savegames.CreateSavegame(region, level, slot);
            }
            else if (savegames.ScanSavegames(region, level)[slot])
            {
                savegames.LoadSavegame(region, level, slot);
            }
            else
            {
                Debug.Log("Savegame slot " + slot + " is empty");
                return;
            }
        }
        ingame.SetNormalState();
    }

    public override void OnButtonEntered(Button button) { }
    public override void OnButtonExited (Button button) { }
}
