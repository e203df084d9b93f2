/*
 * Singleton that tracks the current and previous region and loads a region's scene behind
 * ScreenController's loading screen. It also maps region indices to worlds and region/level pairs
 * to global level indices. Regions are numbered in one run, world by world, and each range check
 * adds up the counts of the worlds before it. The current region is parsed from the active scene
 * name while it is -1, the value Reset sets in Awake. LoadRegion needs Start to have run first,
 * because Start caches the ScreenController.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using TordeRel.AudioProject;
using TordeRel.Math;

[AddComponentMenu("TordeRel/Bridge/Profile/RegionLoader")]
public class RegionLoader : TordeRel.SingletonMonoBehaviour<RegionLoader>
{
    // defaultWorld gets region index 0 to 4
    // dlc1World gets region index 5 to 7
    // winterworld gets region index 8
    // easterworld gets region index 9
    // dlc2Trains gets region index 10 to 12
    // halloweenworld gets region index 13

    // change this when a world is added
    public const int regionCountVersion1_2 = 5;

    public const int defaultWorldRegionCount = 5;
    public const int dlc1WorldRegionCount = 3;
    public const int winterworldRegionCount = 1;
    public const int easterworldRegionCount = 1;
    public const int dlc2TrainsRegionCount = 3;
    public const int halloweenworldRegionCount = 1;

    /// <summary>
    /// The sum of the per-world counts is 5+3+1+1+3+1 = 14, so valid region indices run from 0 to
    /// 13.
    /// </summary>
    public const int regionCount = defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount + easterworldRegionCount + dlc2TrainsRegionCount + halloweenworldRegionCount;
    public const string regionPrefix = "Region";

    public bool isDebugLoggingStatus = false;
    private ScreenController _screenController;

    private int _currentRegion;
    private int _previousRegion;
    private bool _hasAccomplishedPreviousLevel;

    /// <summary>
    /// Adds the counts of the four worlds before the trains world: 5+3+1+1 = 10.
    /// </summary>
    public static int dlc2TrainsRegionStartIndex { get { return defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount + easterworldRegionCount; } }

    public int currentRegion
    {
        get
        {
            // -1 marks the region as unknown; it is then filled in from the active scene's name,
            // and the parsed level is thrown away.
            if (_currentRegion == -1)
            {
                int level;
                Identifier.ExtractRegionAndLevel(SceneManager.GetActiveScene().name, out _currentRegion, out level);
            }

            return _currentRegion;
        }
        set
        {
            _currentRegion = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Reset();
    }

    private void Start()
    {
        _screenController = ScreenController.Instance;
    }

    public void LoadRegion(int region)
    {
        if (isDebugLoggingStatus)
        {
            Debug.Log("Loading Region" + region);
        }

        // Reads through the property, so an unknown region is parsed from the current scene before
        // it is overwritten; IsCurrentRegionSameAsPreviousRegion compares these two values.
        _previousRegion = currentRegion;
        _currentRegion = region;
        _screenController.LoadSceneWithLoadingScene("MenuLoadingScreen", GetRegionIdentifier(region));
    }

    public void LoadCurrentRegion()
    {
        LoadRegion(currentRegion);

    }

    public static string GetRegionIdentifier(int region)
    {
        // Region 3 gives "Region3"; SavegameController uses the same string as a folder name in
        // save paths.
        return RegionLoader.regionPrefix + region;
    }

    public void Reset()
    {
        _currentRegion = -1;
        _hasAccomplishedPreviousLevel = false;
    }

    public bool IsCurrentRegionSameAsPreviousRegion()
    {
        return _previousRegion == _currentRegion;
    }

    public bool hasAccomplishedPreviousLevel
    {
        get { return _hasAccomplishedPreviousLevel; }
        set { _hasAccomplishedPreviousLevel = value; }
    }

    public string GetLocalizedRegionName(int region)
    {
        return Localizer.Text("LC_Overview_Region" + region);
    }

    public bool IsLastRegion(int region)
    {
        // True only for index regionCount - 1, which is 13 with the current counts.
        return region == (regionCount - 1);
    }

    public static bool IsDefaultWorldRegion(int region)
    {
        return NumberHelper.IsInsideRange(region, 0, defaultWorldRegionCount - 1);
    }

    public static bool IsDlc1WorldRegion(int region)
    {
        return NumberHelper.IsInsideRange(region, defaultWorldRegionCount, defaultWorldRegionCount + dlc1WorldRegionCount - 1);
    }

    public static bool IsWinterworldRegion(int region)
    {
        // Winterworld starts after 5 + 3 regions and holds one, so the range is 8 to 8.
        return NumberHelper.IsInsideRange(region, defaultWorldRegionCount + dlc1WorldRegionCount, defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount - 1);
    }

    public static bool IsEasterworldRegion(int region)
    {
        return NumberHelper.IsInsideRange(region, defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount, defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount + easterworldRegionCount - 1);
    }

    public static bool IsDlc2TrainsRegion(int region)
    {
        return NumberHelper.IsInsideRange(region, defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount + easterworldRegionCount, defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount + easterworldRegionCount + dlc2TrainsRegionCount - 1);
    }

    public static bool IsHalloweenworldRegion(int region)
    {
        return NumberHelper.IsInsideRange(region, defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount + easterworldRegionCount + dlc2TrainsRegionCount, defaultWorldRegionCount + dlc1WorldRegionCount + winterworldRegionCount + easterworldRegionCount + dlc2TrainsRegionCount + halloweenworldRegionCount - 1);
    }

    public static int GetDefaultWorldLevelCount()
    {
        return LevelLoader.levelCount * defaultWorldRegionCount;
    }

    public static int GetGlobalLevelIndex(int region, int level)
    {
        // Logs an error and returns -1 for a region outside 0..regionCount-1 or a level outside
        // 0..LevelLoader.levelCount-1. Otherwise levels are laid out region by region: with a
        // levelCount of 12, region 2 level 3 gives 2*12+3 = 27.
        if (region >= regionCount
            || level >= LevelLoader.levelCount
            || region < 0
            || level < 0)
        {
            Debug.LogError(string.Format("Invalid region/level: {0}/{1}", region, level));
            return -1;
        }

        return region * LevelLoader.levelCount + level;
    }

    public static void GetRegionAndLevel(int globalLevelIndex, out int region, out int level)
    {
        // Reverses GetGlobalLevelIndex without any range check: with a levelCount of 12, index 27
        // gives region 2 and level 3. A negative index yields a negative level, because C#
        // division truncates toward zero.
        region = globalLevelIndex / LevelLoader.levelCount;
        level = globalLevelIndex % LevelLoader.levelCount;
    }

    public bool IsFirstDefaultWorldLevel(int region, int level)
    {
        return region == 0
            && level == 0;
    }
}
