using UnityEngine;

/// <summary>
/// The world map's region buttons, named after their region ("Region3"), and a region's level
/// buttons, named after their level ("Level5"), with its BackButton to the world map. A level is
/// open when it is its world's first or the level before it was passed; a region, when its first
/// level is. The trains world's levels from its first that requires the purchase open its splash
/// screen until it is bought.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/GUI/RegionButtonHandler")]
public class RegionButtonHandler : ButtonHandler
{
    public override void OnButtonPressed(Button button)
    {
        int number;
        if (button.name == "BackButton")
        {
            ScreenController.Instance.GoToWorldMap();
        }
        else if (TryGetNumber(button.name, RegionLoader.regionPrefix, out number))
        {
            if (IsLevelOpen(number, 0)) RegionLoader.Instance.LoadRegion(number);
        }
        else if (TryGetNumber(button.name, LevelLoader.levelPrefix, out number))
        {
            OpenLevel(RegionLoader.Instance.currentRegion, number);
        }
        else
        {
            Debug.LogError(name + ":ButtonHandler: Unhandled button press '" + button.name + "'");
        }
    }

    private static bool TryGetNumber(string name, string prefix, out int number)
    {
        number = -1;
        return name.StartsWith(prefix) && int.TryParse(name.Substring(prefix.Length), out number);
    }

    public static bool IsLevelOpen(int region, int level)
    {
        if (level > 0) return PlayerProfile.instance.IsAccomplished(region, level - 1, true);
        if (region == 0 || PlayerProfile.GetWorldOfRegion(region) != PlayerProfile.GetWorldOfRegion(region - 1)) return true;
        return PlayerProfile.instance.IsAccomplished(region - 1, LevelLoader.levelCount - 1, true);
    }

    /// <summary>
    /// An open level opens with its autosave, else its default savegame, else empty.
    /// </summary>
    public static void OpenLevel(int region, int level)
    {
        if (!IsLevelOpen(region, level)) return;
        var trains = TordeRel.SingletonMonoBehaviour<TordeRel.Dlc2Trains>.Instance;
        if (RegionLoader.IsDlc2TrainsRegion(region) && level >= trains.firstLevelThatRequiresPurchase && !trains.IsAcquired())
        {
            ScreenController.Instance.LoadSceneWithLoadingScene("MenuLoadingScreen", "Dlc2TrainsSplashScreen");
            return;
        }
        var savegames = SavegameController.Instance;
        if (savegames.HasAutosave(region, level)) savegames.LoadAutosaveWithScene(region, level);
        else if (savegames.HasDefaultSavegame(region, level)) savegames.LoadDefaultSaveWithScene(region, level);
        else LevelLoader.Instance.LoadLevel(region, level);
    }

    public override void OnButtonEntered(Button button) { }
    public override void OnButtonExited (Button button) { }
}
