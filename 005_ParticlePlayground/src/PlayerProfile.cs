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
    private readonly Int winterworldSantaClausExplosionCountPref = new Int("WinterworldSantaClausExplosionCount", 0);

    public event Action<int> WinterworldSantaClausExplosionCountChanged;

    /// <summary>
    /// The heaviest vehicle the current level was passed with went up: with its own materials
    /// and budget, or in free build.
    /// </summary>
    public event Action<VehicleId> VehiclePassedIDChanged;
    public event Action<VehicleId> VehiclePassedID_freeBuildModeChanged;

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

    /// <summary>
    /// Keeps the pass of the current level: the heaviest vehicle, and the best score per vehicle
    /// of a clean pass. A pass with other materials or over the budget is kept apart and scores
    /// nothing.
    /// </summary>
    public void NotifyCurrentLevelAccomplished(VehicleId vehicleId, int score, bool passedUnclean)
    {
        var profile = GetCurrentLevelProfile();
        var passed = passedUnclean ? profile.passedVehicleUnclean : profile.passedVehicle;
        int best = 0;
        passed.Get(ref best);
        if ((int)vehicleId > best)
        {
            passed.Set((int)vehicleId);
            var changed = passedUnclean ? VehiclePassedID_freeBuildModeChanged : VehiclePassedIDChanged;
            if (changed != null) changed(vehicleId);
        }
        if (passedUnclean) return;

        var bestScore = profile.BestScore(vehicleId);
        best = 0;
        bestScore.Get(ref best);
        if (score > best) bestScore.Set(score);
    }

    /// <summary>
    /// The sum over all levels of each level's best score.
    /// </summary>
    public int GetGlobalScore()
    {
        int total = 0;
        for (int region = 0; region < RegionLoader.regionCount; region++)
        {
            for (int level = 0; level < LevelLoader.levelCount; level++)
            {
                var profile = GetLevelProfile(region, level);
                int best = 0;
                foreach (VehicleId vehicle in new[] { VehicleId.Car, VehicleId.Truck, VehicleId.Juggernaut })
                {
                    int score = 0;
                    profile.BestScore(vehicle).Get(ref score);
                    best = Math.Max(best, score);
                }
                total += best;
            }
        }
        return total;
    }

    /// <summary>
    /// The heaviest vehicle the level was passed with, in free build too.
    /// </summary>
    public VehicleId GetMaximumVehicleId(int region, int level)
    {
        var profile = GetLevelProfile(region, level);
        int clean = 0, unclean = 0;
        profile.passedVehicle.Get(ref clean);
        profile.passedVehicleUnclean.Get(ref unclean);
        return (VehicleId)Math.Max(clean, unclean);
    }

    /// <summary>
    /// Whether the level was passed, with its own materials and budget or, when includeUnclean
    /// is set, at all.
    /// </summary>
    public bool IsAccomplished(int region, int level, bool includeUnclean)
    {
        return GetLevelProfile(region, level).IsPassedWith(VehicleId.Car, includeUnclean);
    }

    /// <summary>
    /// Every level of the region was passed with the vehicle or a heavier one.
    /// </summary>
    private bool IsRegionAccomplishedWith(int region, VehicleId vehicle, bool includeFreeBuildMode)
    {
        for (int level = 0; level < LevelLoader.levelCount; level++)
        {
            if (!GetLevelProfile(region, level).IsPassedWith(vehicle, includeFreeBuildMode)) return false;
        }
        return true;
    }

    public bool IsRegionAccomplished(int region, bool includeFreeBuildMode)
    {
        return IsRegionAccomplishedWith(region, VehicleId.Car, includeFreeBuildMode);
    }

    public bool IsRegionTruckAccomplished(int region, bool includeFreeBuildMode)
    {
        return IsRegionAccomplishedWith(region, VehicleId.Truck, includeFreeBuildMode);
    }

    public bool IsRegionJuggernautAccomplished(int region, bool includeFreeBuildMode)
    {
        return IsRegionAccomplishedWith(region, VehicleId.Juggernaut, includeFreeBuildMode);
    }

    public bool IsDefaultWorldCompletedWithTrucks()
    {
        for (int region = 0; region < RegionLoader.defaultWorldRegionCount; region++)
        {
            if (!IsRegionTruckAccomplished(region, false)) return false;
        }
        return true;
    }

    public void IncrementWinterworldSantaClausExplosionCount()
    {
        winterworldSantaClausExplosionCountPref.value++;
        if (WinterworldSantaClausExplosionCountChanged != null)
        {
            WinterworldSantaClausExplosionCountChanged(winterworldSantaClausExplosionCountPref.value);
        }
    }

    public void SetCurrentWorld(PersistentProfile.World world)
    {
        throw new NotImplementedException("The world map is not there yet");
    }
}
