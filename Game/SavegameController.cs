/*
 * Singleton that builds savegame and autosave paths of the form Region{n}/{level
 * identifier}/{file}. It saves and loads them through BridgeController and can delete every slot
 * with its screenshot. A load with a scene spans several frames: a LoadXWithScene call stores what
 * to load and asks LevelLoader for the level. Next, OnSecondSceneLoaded, subscribed in Start,
 * marks the scene as loaded. Update then performs the load once a BridgeController exists, trying
 * a file path before a default save.
 */
using UnityEngine;
using TordeRel.PlayerPreferences;
using BridgeConstructorModel.Protocol;
using CSFileSystem;
using System.Linq;
using System;

[AddComponentMenu( "TordeRel/Bridge/Profile/SavegameController" )]
public class SavegameController : TordeRel.SingletonMonoBehaviour<SavegameController>
{
    [System.Serializable]
    private class DefaultSavegame
    {
        public int region;
        public int level;
        public TextAsset file;
    }

    public const int SAVEGAME_COUNT = 5;

    public const string SAVEGAME_PREFIX = "Savegame";

    public const string SAVEGAME_POSTFIX = ".bridge";

    private const string additionalFreeVersionDirectory = "BridgeConstructorFree";

    public const string AUTOSAVE = "Autosave.bridge";
    
    public bool isDebugLoggingStatus = false;

    [SerializeField]
    private DefaultSavegame[] defaultSavegames = new DefaultSavegame[0];

    /// <summary>
    /// Pending loads consumed by Update; each is set back to null once it has been loaded.
    /// </summary>
    private string _savegameToLoad;
    private DefaultSavegame defaultSaveToLoad;

    /// <summary>
    /// _isLoadingSavegame is set when a scene is requested, and OnSecondSceneLoaded turns it into
    /// isSceneLoaded, which stays set until Update finds a BridgeController.
    /// </summary>
    private bool _isLoadingSavegame;
    private bool isSceneLoaded;

    private ScreenController screenController;

    void Start()
    {
        screenController = ScreenController.Instance;
        screenController.SecondSceneLoadedEvent += OnSecondSceneLoaded;
    }

    public static string GetSavegameRegionPath(int region)
    {
        // Gives a segment with a leading slash, such as "/Region3", while the full-path builders
        // below join their parts without one.
        return "/" + RegionLoader.GetRegionIdentifier(region);
    }

    public static string GetSavegameLevelPath(int level)
    {
        return "/" + LevelLoader.levelPrefix + level;
    }

    public bool[] ScanSavegames(int region, int level)
    {
        bool[] savegamesExisting = new bool[SAVEGAME_COUNT];

        // Entry i is true only when the file system reports Success for slot i's path; any other
        // result counts as no savegame.
        for (int i = 0; i < SAVEGAME_COUNT; i++)
        {
            string saveGamePath = RegionLoader.GetRegionIdentifier(region) + "/" +
                LevelLoader.GetLevelIdentifier(level) + "/" + GetSavegameIdentifier(i);
            savegamesExisting[i] = (FileSystem.ExistsSync(saveGamePath) == CSFileSystemActionResult.Success);
        }
        return savegamesExisting;
    }

    //  "Savegame" + i + ".bridge"
    public static string GetSavegameIdentifier(int savegame)
    {
        return SAVEGAME_PREFIX + savegame + SAVEGAME_POSTFIX;
    }

    public void OnSecondSceneLoaded(System.Object sender, System.EventArgs arguments)
    {
        // Ignores scene loads this controller did not start; the bridge itself is loaded later in
        // Update, once BridgeController exists.
        if (_isLoadingSavegame)
        {
            _isLoadingSavegame = false;
            if (isDebugLoggingStatus)
            {
                Debug.Log("Loading '" + _savegameToLoad + "'");
            }
            isSceneLoaded = true;
        }
    }

    public string GetSavegamePath(int region, int level, int savegame)
    {
        // Region 3, slot 2 gives Region3/{level identifier}/Savegame2.bridge.
        return RegionLoader.GetRegionIdentifier(region) + "/" + LevelLoader.GetLevelIdentifier(level) + "/" + GetSavegameIdentifier(savegame);
    }

    public string GetAutosavePath(int region, int level)
    {
        return RegionLoader.GetRegionIdentifier(region) + "/" + LevelLoader.GetLevelIdentifier(level) + "/" + SavegameController.AUTOSAVE;
    }

    public void CreateSavegame(int region, int level, int savegame)
    {
        string savegamePath = GetSavegamePath(region, level, savegame);
        if (isDebugLoggingStatus)
        {
            Debug.Log("Saving game to '" + savegamePath + "'");
        }
        BridgeController.instance.SaveBridge(savegamePath);
    }

    public void CreateAutosave(int region, int level)
    {
        string autosavePath = GetAutosavePath(region, level);
        if (isDebugLoggingStatus)
        {
            Debug.Log("Saving game to '" + autosavePath + "'");
        }
        BridgeController.instance.SaveBridge(autosavePath);
    }

    public void LoadSavegame(string path)
    {
        if (isDebugLoggingStatus)
        {
            Debug.Log("Loading game from '" + path + "'");
        }
        BridgeController.instance.LoadBridge(path);
    }

    public void LoadSavegame(int region, int level, int savegame)
    {
        var savegamePath = GetSavegamePath(region, level, savegame);

        LoadSavegame(savegamePath);
    }

    public void LoadSavegameWithScene(int region, int level, int savegame)
    {
        _savegameToLoad = GetSavegamePath(region, level, savegame);
        LevelLoader.Instance.LoadLevel(region, level);
        // The flag is set after LoadLevel returns, so only a scene-loaded event raised after this
        // call triggers the load.
        _isLoadingSavegame = true;
    }

    public void LoadAutosaveWithScene(int region, int level)
    {
        _savegameToLoad = GetAutosavePath(region, level);
        LevelLoader.Instance.LoadLevel(region, level);
        _isLoadingSavegame = true;
    }

    public bool HasAutosave(int region, int level)
    {
        return FileSystem.ExistsSync(GetAutosavePath(region, level)) == CSFileSystemActionResult.Success;
    }

    void Update()
    {
        // The flag is cleared first, so each loaded scene triggers at most one bridge load.
        if (isSceneLoaded && BridgeController.DoesSingletonInstanceExist())
        {
            isSceneLoaded = false;
            if (_savegameToLoad != null)
            {
                LoadSavegame(_savegameToLoad);
                _savegameToLoad = null;
            }
            else if (defaultSaveToLoad != null)
            {
                BridgeController.instance.LoadBridge(defaultSaveToLoad.file.bytes);
                defaultSaveToLoad = null;
            }
        }
    }

    public void DeleteAllSavegames()
    {
        Debug.Log("Deleting all savegames");

        // Visits every region and level pair, deleting the autosave and the SAVEGAME_COUNT slots,
        // each with the screenshot beside it.
        for (int regionIndex = 0; regionIndex < RegionLoader.regionCount; regionIndex++)
        {
            for (int levelIndex = 0; levelIndex < LevelLoader.levelCount; levelIndex++)
            {
                // An exception is logged as a warning and the loop goes on with the next pair, so
                // files left after the failing one in that pair stay in place.
                try
                {
                    string autosavePath = this.GetAutosavePath(regionIndex, levelIndex);
                    if (FileSystem.ExistsSync(autosavePath) == CSFileSystemActionResult.Success)
                    {
                        FileSystem.Delete(autosavePath);
                    }

                    // delete autosave screen-shot too
                    autosavePath += Screenshooter2.ScreenshotFileEnding;
                    // The screenshot path is the save path plus ".png", for example
                    // Autosave.bridge.png.
                    if (FileSystem.ExistsSync(autosavePath) == CSFileSystemActionResult.Success)
                    {
                        FileSystem.Delete(autosavePath);
                    }

                    for (int slot = 0; slot < SAVEGAME_COUNT; slot++)
                    {
                        string savegamePath = this.GetSavegamePath(regionIndex, levelIndex, slot);
                        if (FileSystem.ExistsSync(savegamePath) == CSFileSystemActionResult.Success)
                        {
                            FileSystem.Delete(savegamePath);
                        }

                        // delete savegame screen-shot too
                        savegamePath += Screenshooter2.ScreenshotFileEnding;
                        if (FileSystem.ExistsSync(savegamePath) == CSFileSystemActionResult.Success)
                        {
                            FileSystem.Delete(savegamePath);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e.Message);
                }
            }
        }
    }

    #region default savegames
    public bool HasDefaultSavegame(int region, int level)
    {
        // Matches on both region and level; if several entries match, LoadDefaultSaveWithScene
        // takes the first.
        return defaultSavegames.Any(s => s.region == region && s.level == level);
    }

    public void LoadDefaultSaveWithScene(int region, int level)
    {
        // First throws InvalidOperationException when nothing matches, so check HasDefaultSavegame
        // before calling this.
        defaultSaveToLoad = defaultSavegames.First(s => s.region == region && s.level == level);
        LevelLoader.Instance.LoadLevel(region, level);
        _isLoadingSavegame = true;
    }
    #endregion
}
