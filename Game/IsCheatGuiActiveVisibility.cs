/*
 * Shows its target every frame only while the cheat GUI is enabled.
 */
using TordeRel;
using TordeRel.CheatGui;

public class IsCheatGuiActiveVisibility : Visibility 
{
    void Update()
    {
        SetVisible(CheatGui.Instance.enabled);
    }
}
