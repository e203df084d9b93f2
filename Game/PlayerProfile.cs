/*
 * Keeps the player's progress and one-off UI flags in player preferences, going through a
 * preference object on every read and write instead of holding copies. Level passes go through
 * NotifyLevelAccomplished. It records the heaviest vehicle and the best clean score per level. It
 * also compares three world states before and after the pass to set news flags, which the world
 * map's AndReset methods read once and clear. Worlds are built from regions through
 * GetWorldOfRegion, and all counts come from RegionLoader and LevelLoader.
 */
using System;
using System.Collections;
using TordeRel;
using TordeRel.PlayerPreferences;

/// <summary>
/// The player's profile, kept in the player preferences.
/// </summary>
public class PlayerProfile : SingletonInitializationBehaviour<PlayerProfile>
{
    /// <summary>
    /// Set only by InitializePersistentProfile; IsPersistentProfileLoaded reports it.
    /// </summary>
    private bool persistentProfileLoaded;

    /// <summary>
    /// Each field pairs a preference key string with a starting value.
    /// </summary>
    private readonly Int ingameCreditsPref = new Int("IngameCredits", 0);
    private readonly Bool hasPressedFineGridButtonPref = new Bool("HasPressedFineGridButton", false);
    private readonly Int winterworldSantaClausExplosionCountPref = new Int("WinterworldSantaClausExplosionCount", 0);

    /// <summary>
    /// Receives the stored count after each increment.
    /// </summary>
    public event Action<int> WinterworldSantaClausExplosionCountChanged;

    /// <summary>
    /// The heaviest vehicle the current level was passed with went up: with its own materials
    /// and budget, or in free build.
    /// </summary>
    public event Action<VehicleId> VehiclePassedIDChanged;
    /// <summary>
    /// Both events fire only when the new vehicle's integer value is above the stored one, so
    /// passing again with the same or a lighter vehicle raises nothing.
    /// </summary>
    public event Action<VehicleId> VehiclePassedID_freeBuildModeChanged;

    /// <summary>
    /// The setter writes any value; only AddIngameCredits refuses to go below zero.
    /// </summary>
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

    /// <summary>
    /// Each flag's key is its property's own name through nameof, so renaming a property changes
    /// the key that the property reads and writes.
    /// </summary>
    public bool IsOverviewTutorialPassed { get { return Flag(nameof(IsOverviewTutorialPassed)).value; } set { Flag(nameof(IsOverviewTutorialPassed)).value = value; } }
    public bool HasPressedWorldMapMoveButton { get { return Flag(nameof(HasPressedWorldMapMoveButton)).value; } set { Flag(nameof(HasPressedWorldMapMoveButton)).value = value; } }
    public bool HasSeenDlc2TrainsWelcomeMessage { get { return Flag(nameof(HasSeenDlc2TrainsWelcomeMessage)).value; } set { Flag(nameof(HasSeenDlc2TrainsWelcomeMessage)).value = value; } }
    public bool HasSeenWinterworldDifficultyInfo { get { return Flag(nameof(HasSeenWinterworldDifficultyInfo)).value; } set { Flag(nameof(HasSeenWinterworldDifficultyInfo)).value = value; } }
    public bool HasSeenEasterworldDifficultyInfo { get { return Flag(nameof(HasSeenEasterworldDifficultyInfo)).value; } set { Flag(nameof(HasSeenEasterworldDifficultyInfo)).value = value; } }
    public bool HasSeenHalloweenworldDifficultyInfo { get { return Flag(nameof(HasSeenHalloweenworldDifficultyInfo)).value; } set { Flag(nameof(HasSeenHalloweenworldDifficultyInfo)).value = value; } }
    public bool HasSeenWinterworldSlopeManiaRecommendation { get { return Flag(nameof(HasSeenWinterworldSlopeManiaRecommendation)).value; } set { Flag(nameof(HasSeenWinterworldSlopeManiaRecommendation)).value = value; } }
    public bool HasSeenEasterworldSlopeManiaRecommendation { get { return Flag(nameof(HasSeenEasterworldSlopeManiaRecommendation)).value; } set { Flag(nameof(HasSeenEasterworldSlopeManiaRecommendation)).value = value; } }
    public bool HasSeenHalloweenworldSlopeManiaRecommendation { get { return Flag(nameof(HasSeenHalloweenworldSlopeManiaRecommendation)).value; } set { Flag(nameof(HasSeenHalloweenworldSlopeManiaRecommendation)).value = value; } }
    public bool IsFineGridTutorialPassed { get { return Flag(nameof(IsFineGridTutorialPassed)).value; } set { Flag(nameof(IsFineGridTutorialPassed)).value = value; } }
    public bool IsFineGridTutorial2Passed { get { return Flag(nameof(IsFineGridTutorial2Passed)).value; } set { Flag(nameof(IsFineGridTutorial2Passed)).value = value; } }
    public bool IsSlopeTutorialPassed { get { return Flag(nameof(IsSlopeTutorialPassed)).value; } set { Flag(nameof(IsSlopeTutorialPassed)).value = value; } }
    public bool IsCheckpointTutorialPassed { get { return Flag(nameof(IsCheckpointTutorialPassed)).value; } set { Flag(nameof(IsCheckpointTutorialPassed)).value = value; } }
    public bool IsHintTutorialPassed { get { return Flag(nameof(IsHintTutorialPassed)).value; } set { Flag(nameof(IsHintTutorialPassed)).value = value; } }
    public bool HasSeenWinterworldSlopeMessage { get { return Flag(nameof(HasSeenWinterworldSlopeMessage)).value; } set { Flag(nameof(HasSeenWinterworldSlopeMessage)).value = value; } }
    public bool HasSeenEasterworldSlopeMessage { get { return Flag(nameof(HasSeenEasterworldSlopeMessage)).value; } set { Flag(nameof(HasSeenEasterworldSlopeMessage)).value = value; } }
    public bool HasSeenHalloweenworldSlopeMessage { get { return Flag(nameof(HasSeenHalloweenworldSlopeMessage)).value; } set { Flag(nameof(HasSeenHalloweenworldSlopeMessage)).value = value; } }
    public bool HasSeenWinterworldCheckpointMessage { get { return Flag(nameof(HasSeenWinterworldCheckpointMessage)).value; } set { Flag(nameof(HasSeenWinterworldCheckpointMessage)).value = value; } }
    public bool HasSeenEasterworldCheckpointMessage { get { return Flag(nameof(HasSeenEasterworldCheckpointMessage)).value; } set { Flag(nameof(HasSeenEasterworldCheckpointMessage)).value = value; } }
    public bool HasSeenHalloweenworldCheckpointMessage { get { return Flag(nameof(HasSeenHalloweenworldCheckpointMessage)).value; } set { Flag(nameof(HasSeenHalloweenworldCheckpointMessage)).value = value; } }
    public bool HasSeenEasterworldFlowerJointMessage { get { return Flag(nameof(HasSeenEasterworldFlowerJointMessage)).value; } set { Flag(nameof(HasSeenEasterworldFlowerJointMessage)).value = value; } }
    public bool HasSeenHalloweenworldFlowerJointMessage { get { return Flag(nameof(HasSeenHalloweenworldFlowerJointMessage)).value; } set { Flag(nameof(HasSeenHalloweenworldFlowerJointMessage)).value = value; } }

    /// <summary>
    /// Builds a new Bool on every call with false as its starting value; no handle is cached.
    /// </summary>
    private static Bool Flag(string key)
    {
        return new Bool(key, false);
    }

    public static bool IsPersistentProfileLoaded()
    {
        // False when no instance exists yet, and also before AwakeEx has run.
        return instance != null && instance.persistentProfileLoaded;
    }

    /// <summary>
    /// Adds delta to the credits; false, and nothing changes, when there are not enough credits.
    /// </summary>
    public static bool AddIngameCredits(int delta)
    {
        // For example, with 5 credits a delta of -7 gives -2, so the call returns false and the
        // credits stay 5; a delta of -5 gives 0 and succeeds.
        if (instance.ingameCredits + delta < 0) return false;
        instance.ingameCredits += delta;
        return true;
    }

    protected override IEnumerable AwakeEx()
    {
        // Marks the profile loaded before the base initialization sequence is returned.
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
        // A negative region or level from the loaders means no level is loaded.
        return region < 0 || level < 0 ? null : GetLevelProfile(region, level);
    }

    public LevelProfile GetLevelProfile(int region, int level)
    {
        // Builds a new LevelProfile on every call; nothing is cached.
        return new LevelProfile(region, level);
    }

    /// <summary>
    /// Keeps the pass of the current level: the heaviest vehicle, and the best score per vehicle
    /// of a clean pass. A pass with other materials or over the budget is kept apart and scores
    /// nothing.
    /// </summary>
    public void NotifyCurrentLevelAccomplished(VehicleId vehicleId, int score, bool passedUnclean)
    {
        NotifyLevelAccomplished(RegionLoader.Instance.currentRegion, LevelLoader.Instance.currentLevel, vehicleId, score, passedUnclean);
    }

    public void NotifyLevelAccomplished(int region, int level, VehicleId vehicleId, int score)
    {
        // This public overload always counts the pass as a clean one.
        NotifyLevelAccomplished(region, level, vehicleId, score, false);
    }

    /// <summary>
    /// A pass that completes the level's world, or finishes its last level, for the first time is
    /// noted for the world map to tell once.
    /// </summary>
    private void NotifyLevelAccomplished(int region, int level, VehicleId vehicleId, int score, bool passedUnclean)
    {
        var world = GetWorldOfRegion(region);
        // The indexes must match the WorldNews numbering: 0 is juggernaut completion, 1 is truck
        // completion, and 2 is the last level finished.
        var before = new[] { IsWorldCompletedWith(world, VehicleId.Juggernaut), IsWorldCompletedWith(world, VehicleId.Truck), IsLastLevelOfWorldFinished(world) };

        var profile = GetLevelProfile(region, level);
        // Clean and unclean passes are stored separately, so a free-build pass never raises the
        // clean record.
        var passed = passedUnclean ? profile.passedVehicleUnclean : profile.passedVehicle;
        int best = 0;
        passed.Get(ref best);
        // This compares the enum's integer values. For example, with Truck already stored, a pass
        // with a lower-valued vehicle leaves the record and the events alone.
        if ((int)vehicleId > best)
        {
            passed.Set((int)vehicleId);
            var changed = passedUnclean ? VehiclePassedID_freeBuildModeChanged : VehiclePassedIDChanged;
            if (changed != null) changed(vehicleId);
        }
        // Unclean passes never touch best scores.
        if (!passedUnclean)
        {
            // Best scores are kept per vehicle, so each vehicle keeps its own best.
            var bestScore = profile.BestScore(vehicleId);
            best = 0;
            bestScore.Get(ref best);
            if (score > best) bestScore.Set(score);
        }

        var after = new[] { IsWorldCompletedWith(world, VehicleId.Juggernaut), IsWorldCompletedWith(world, VehicleId.Truck), IsLastLevelOfWorldFinished(world) };
        for (int i = 0; i < after.Length; i++)
        {
            // A flag is set only when a state goes from false to true, so a flag the world map has
            // already cleared is not set again by later passes.
            if (after[i] && !before[i]) WorldNews(world, i).value = true;
        }
    }

    /// <summary>
    /// Takes the level's passes back.
    /// </summary>
    public void NotifyLevelUnaccomplished(int region, int level)
    {
        // Both pass records drop to None, but best scores are left as they are.
        var profile = GetLevelProfile(region, level);
        profile.passedVehicle.Set((int)VehicleId.None);
        profile.passedVehicleUnclean.Set((int)VehicleId.None);
    }

    public static PersistentProfile.World GetWorldOfRegion(int region)
    {
        // The first matching check wins, and a region that matches none belongs to the default
        // world.
        if (RegionLoader.IsDlc1WorldRegion(region)) return PersistentProfile.World.Dlc1;
        if (RegionLoader.IsWinterworldRegion(region)) return PersistentProfile.World.Winterworld;
        if (RegionLoader.IsEasterworldRegion(region)) return PersistentProfile.World.Easterworld;
        if (RegionLoader.IsDlc2TrainsRegion(region)) return PersistentProfile.World.Dlc2Trains;
        if (RegionLoader.IsHalloweenworldRegion(region)) return PersistentProfile.World.Halloweenworld;
        return PersistentProfile.World.Default;
    }

    private static int[] GetRegionsOfWorld(PersistentProfile.World world)
    {
        var regions = new System.Collections.Generic.List<int>();
        // Regions are added in ascending order, so the last entry is the world's highest-numbered
        // region.
        for (int region = 0; region < RegionLoader.regionCount; region++)
        {
            if (GetWorldOfRegion(region) == world) regions.Add(region);
        }
        return regions.ToArray();
    }

    private bool IsWorldCompletedWith(PersistentProfile.World world, VehicleId vehicle)
    {
        // Counts clean passes only. Array.TrueForAll returns true for an empty array, so a world
        // with no regions counts as completed.
        return Array.TrueForAll(GetRegionsOfWorld(world), region => IsRegionAccomplishedWith(region, vehicle, false));
    }

    private bool IsLastLevelOfWorldFinished(PersistentProfile.World world)
    {
        var regions = GetRegionsOfWorld(world);
        // Checks the last level index of the world's highest-numbered region, and counts unclean
        // passes too.
        return IsAccomplished(regions[regions.Length - 1], LevelLoader.levelCount - 1, true);
    }

    /// <summary>
    /// What the world map has yet to tell of the world: completed with juggernauts (0), with
    /// trucks (1), its last level finished (2).
    /// </summary>
    private static Bool WorldNews(PersistentProfile.World world, int news)
    {
        // The key joins the world's enum name with the index, for example "Dlc1.News2".
        return Flag(world + ".News" + news);
    }

    /// <summary>
    /// Reads the flag and then clears it, so a second call returns false until a later pass sets
    /// the flag again.
    /// </summary>
    private static bool TakeWorldNews(PersistentProfile.World world, int news)
    {
        var flag = WorldNews(world, news);
        var value = flag.value;
        flag.value = false;
        return value;
    }

    /// <summary>
    /// Each of these consumes one world's news flag.
    /// </summary>
    public bool IsDefaultWorldCompletedWithJuggernautAndReset() { return TakeWorldNews(PersistentProfile.World.Default, 0); }
    public bool IsDefaultWorldCompletedWithTrucksAndReset() { return TakeWorldNews(PersistentProfile.World.Default, 1); }
    public bool IsLastDefaultWorldLevelFinishedAndReset() { return TakeWorldNews(PersistentProfile.World.Default, 2); }
    public bool IsDlc1WorldCompletedWithJuggernautAndReset() { return TakeWorldNews(PersistentProfile.World.Dlc1, 0); }
    public bool IsDlc1WorldCompletedWithTrucksAndReset() { return TakeWorldNews(PersistentProfile.World.Dlc1, 1); }
    public bool IsLastDlc1WorldLevelFinishedAndReset() { return TakeWorldNews(PersistentProfile.World.Dlc1, 2); }
    public bool IsWinterworldCompletedWithJuggernautAndReset() { return TakeWorldNews(PersistentProfile.World.Winterworld, 0); }
    public bool IsWinterworldCompletedWithTrucksAndReset() { return TakeWorldNews(PersistentProfile.World.Winterworld, 1); }
    public bool IsLastWinterworldLevelFinishedAndReset() { return TakeWorldNews(PersistentProfile.World.Winterworld, 2); }
    public bool IsEasterworldCompletedWithJuggernautAndReset() { return TakeWorldNews(PersistentProfile.World.Easterworld, 0); }
    public bool IsEasterworldCompletedWithTrucksAndReset() { return TakeWorldNews(PersistentProfile.World.Easterworld, 1); }
    public bool IsLastEasterworldLevelFinishedAndReset() { return TakeWorldNews(PersistentProfile.World.Easterworld, 2); }
    public bool IsDlc2TrainsCompletedWithJuggernautAndReset() { return TakeWorldNews(PersistentProfile.World.Dlc2Trains, 0); }
    public bool IsDlc2TrainsCompletedWithTrucksAndReset() { return TakeWorldNews(PersistentProfile.World.Dlc2Trains, 1); }
    public bool IsLastDlc2TrainsLevelFinishedAndReset() { return TakeWorldNews(PersistentProfile.World.Dlc2Trains, 2); }
    public bool IsHalloweenworldCompletedWithJuggernautAndReset() { return TakeWorldNews(PersistentProfile.World.Halloweenworld, 0); }
    public bool IsHalloweenworldCompletedWithTrucksAndReset() { return TakeWorldNews(PersistentProfile.World.Halloweenworld, 1); }
    public bool IsLastHalloweenworldLevelFinishedAndReset() { return TakeWorldNews(PersistentProfile.World.Halloweenworld, 2); }

    /// <summary>
    /// The sum over all levels of each level's best score.
    /// </summary>
    public int GetGlobalScore()
    {
        // Adds, per level, the highest best score among the three vehicles; for example, Car 120
        // and Truck 90 add 120.
        int total = 0;
        for (int region = 0; region < RegionLoader.regionCount; region++)
        {
            for (int level = 0; level < LevelLoader.levelCount; level++)
            {
                var profile = GetLevelProfile(region, level);
                int best = 0;
                // Only these three vehicles are scanned, and unclean passes never store scores, so
                // free-build passes add nothing.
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
        // Takes whichever of the clean and unclean records has the higher integer value.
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
            // Stops at the first level not passed.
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
        // Covers only the first defaultWorldRegionCount regions and clean passes, and does not
        // group regions through GetWorldOfRegion.
        for (int region = 0; region < RegionLoader.defaultWorldRegionCount; region++)
        {
            if (!IsRegionTruckAccomplished(region, false)) return false;
        }
        return true;
    }

    public void IncrementWinterworldSantaClausExplosionCount()
    {
        // The event is given the count read back after the write.
        winterworldSantaClausExplosionCountPref.value++;
        if (WinterworldSantaClausExplosionCountChanged != null)
        {
            WinterworldSantaClausExplosionCountChanged(winterworldSantaClausExplosionCountPref.value);
        }
    }

    /// <summary>
    /// The world is stored as its integer value and cast back in GetCurrentWorld; it is Default
    /// when nothing is stored.
    /// </summary>
    private readonly Int currentWorldPref = new Int("CurrentWorld", (int)PersistentProfile.World.Default);

    public PersistentProfile.World GetCurrentWorld()
    {
        return (PersistentProfile.World)currentWorldPref.value;
    }

    public void SetCurrentWorld(PersistentProfile.World world)
    {
        currentWorldPref.value = (int)world;
    }
}
