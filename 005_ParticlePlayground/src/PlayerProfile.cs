using System;
using System.Collections;
using TordeRel;
using TordeRel.PlayerPreferences;

/// <summary>
/// The player's profile, kept in the player preferences.
/// </summary>
public class PlayerProfile : SingletonInitializationBehaviour<PlayerProfile>
{
    private bool persistentProfileLoaded;

    private readonly Int ingameCreditsPref = new Int("IngameCredits", 0);
    private readonly Bool hasPressedFineGridButtonPref = new Bool("HasPressedFineGridButton", false);

    public event Action<int> WinterworldSantaClausExplosionCountChanged;

    public int ingameCredits
    {
        get { return ingameCreditsPref.value; }
        set { ingameCreditsPref.value = value; }
    }

    public bool HasPressedFineGridButton
    {
        get { return hasPressedFineGridButtonPref.value; }
        set { hasPressedFineGridButtonPref.value = value; }
    }

    public static bool IsPersistentProfileLoaded()
    {
        return instance != null && instance.persistentProfileLoaded;
    }

    /// <summary>
    /// Adds delta to the credits; false, and nothing changes, when there are not enough credits.
    /// </summary>
    public static bool AddIngameCredits(int delta)
    {
        if (instance.ingameCredits + delta < 0) return false;
        instance.ingameCredits += delta;
        return true;
    }

    protected override IEnumerable AwakeEx()
    {
        InitializePersistentProfile();
        return base.AwakeEx();
    }

    /// <summary>
    /// The profile's values are read from the player preferences at each access, so loading
    /// only marks it available.
    /// </summary>
    public void InitializePersistentProfile()
    {
        persistentProfileLoaded = true;
    }

    /// <summary>
    /// The profile of the level being played; null outside a level.
    /// </summary>
    public LevelProfile GetCurrentLevelProfile()
    {
        var region = RegionLoader.Instance.currentRegion;
        var level = LevelLoader.Instance.currentLevel;
        return region < 0 || level < 0 ? null : GetLevelProfile(region, level);
    }

    public LevelProfile GetLevelProfile(int region, int level)
    {
        return new LevelProfile(region, level);
    }

    public void NotifyCurrentLevelAccomplished(VehicleId vehicleId, int score, bool passedUnclean)
    {
        throw new NotImplementedException("Level progress is not kept yet");
    }

    public int GetGlobalScore()
    {
        throw new NotImplementedException("Level progress is not kept yet");
    }

    /// <summary>
    /// Whether the level was passed, with its own materials and budget or, when includeUnclean
    /// is set, at all.
    /// </summary>
    public bool IsAccomplished(int region, int level, bool includeUnclean)
    {
        return GetLevelProfile(region, level).IsPassedWith(VehicleId.Car, includeUnclean);
    }

    public bool IsRegionAccomplished(int region, bool includeFreeBuildMode)
    {
        throw new NotImplementedException("Level progress is not kept yet");
    }

    public bool IsRegionTruckAccomplished(int region, bool includeFreeBuildMode)
    {
        throw new NotImplementedException("Level progress is not kept yet");
    }

    public bool IsRegionJuggernautAccomplished(int region, bool includeFreeBuildMode)
    {
        throw new NotImplementedException("Level progress is not kept yet");
    }

    public bool IsDefaultWorldCompletedWithTrucks()
    {
        throw new NotImplementedException("Level progress is not kept yet");
    }

    public void SetCurrentWorld(PersistentProfile.World world)
    {
        throw new NotImplementedException("The world map is not there yet");
    }
}
