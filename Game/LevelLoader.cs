using TordeRel;
using UnityEngine.SceneManagement;

/// <summary>
/// Knows the current level and loads a level's scene, named after its region and level, e.g.
/// "Region0Level3".
/// </summary>
public class LevelLoader : SingletonMonoBehaviour<LevelLoader>
{
    public const int levelCount = 12;
    public const string levelPrefix = "Level";
    public const string loadingScene = "GameLoadingScreen";

    private int _currentLevel = -1;

    /// <summary>
    /// The level loaded last; until one is loaded, the level the active scene is named after.
    /// </summary>
    public int currentLevel
    {
        get
        {
            if (_currentLevel == -1)
            {
                int region;
                Identifier.ExtractRegionAndLevel(SceneManager.GetActiveScene().name, out region, out _currentLevel);
            }
            return _currentLevel;
        }
    }

    public static string GetLevelIdentifier(int level)
    {
        return levelPrefix + level;
    }

    public static string GetLevelSceneName(int region, int level)
    {
        return RegionLoader.GetRegionIdentifier(region) + GetLevelIdentifier(level);
    }

    public void LoadLevel(int region, int level)
    {
        RegionLoader.Instance.currentRegion = region;
        _currentLevel = level;
        ScreenController.Instance.LoadSceneWithLoadingScene(loadingScene, GetLevelSceneName(region, level));
    }
}
