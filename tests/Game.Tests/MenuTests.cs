/*
 * Drives the game through its menus as a player would. Press asserts that a button exists, then
 * sends the press and frames commands, and each test then checks the active scene, the bridge's
 * links or a logged line. Some tests set state directly on singletons, such as a world's time
 * frame, the profile or a store purchase, and then watch the menus react. Restart quits and resets
 * the host with the same DataPath, and the autosave test shows that what was saved there is found
 * again after it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The way through the menus, from the Player started with no scene.
/// </summary>
public class MenuTests : WorldTest
{
    /// <summary>
    /// Every test starts here: the player is launched with no scene given and runs 30 frames, after
    /// which the start menu is the active scene.
    /// </summary>
    public MenuTests()
    {
        Launcher.Start();
        Host.Frames(30);
    }

    /// <summary>
    /// The frames after the press let a scene load or a panel open: 10 by default, 30 when a level
    /// loads, and 1 when the button only opens a panel inside the level.
    /// </summary>
    private static void Press(string button, int frames = 10)
    {
        Assert.NotNull(GameObject.Find(button));
        LevelTest.Run("press " + button);
        LevelTest.Run("frames " + frames);
    }

    private static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// From the start menu to the first level; the world map's first greeting is closed.
    /// </summary>
    private static void OpenFirstLevel()
    {
        Press("PlayButton");
        // The greeting is not up every time; it is gone when the map is reached again in a
        // session, so OK is pressed only when it is found.
        if (GameObject.Find("OKButton") != null) Press("OKButton");
        Press("Region0");
        Press("Level0", 30);
        Assert.Equal(Scenes.FirstLevel, Scene);
    }

    /// <summary>
    /// Quit ends the running player, and the reset keeps DataPath, so what was saved there is read
    /// again on the new start.
    /// </summary>
    private void Restart()
    {
        Launcher.Run("quit");
        Host.Reset(DataPath);
        Launcher.Start();
        Host.Frames(30);
    }

    [Fact]
    public void TheStartMenuLeadsThroughTheWorldMapAndARegionToALevelAndBack()
    {
        Assert.Equal("StartMenu", Scene);
        Press("PlayButton");
        Assert.Equal("WorldMap", Scene);
        Press("OKButton");
        Press("Region0");
        Assert.Equal("Region0", Scene);
        Press("Level0", 30);
        Assert.Equal(Scenes.FirstLevel, Scene);
        Assert.Equal(7, LevelTest.Links().Length);

        Press("BackButton");
        Assert.Equal("Region0", Scene);
        Press("BackButton");
        Assert.Equal("WorldMap", Scene);
        Assert.Null(GameObject.Find("OKButton"));
        Press("BackButton");
        Assert.Equal("StartMenu", Scene);
    }

    [Fact]
    public void ALevelLeftOpensAgainWithItsAutosaveAlsoAfterARestart()
    {
        OpenFirstLevel();
        // Reset asks first, and Yes clears the bridge, as the save test's empty links show.
        Press("ResetButton", 1);
        Press("Yes");
        LevelTest.Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Press("BackButton");
        // Reopening the level brings back the one link dragged before leaving, not the 7 of the
        // default save.
        Press("Level0", 30);
        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)" }, LevelTest.Links());

        Restart();
        OpenFirstLevel();
        // The link still comes back after the restart, so the autosave was read from DataPath.
        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)" }, LevelTest.Links());
    }

    [Fact]
    public void ABridgeIsSavedToASlotAndLoadedBackAndAnEmptySlotOrCancelLoadsNothing()
    {
        OpenFirstLevel();
        Assert.Null(GameObject.Find("Savegame2.bridge"));
        Press("SaveButton", 1);
        Press("Savegame2.bridge");
        Assert.Equal(Ingame.State.Normal, Ingame.instance.currentState);
        Press("ResetButton", 1);
        Press("Yes");
        Assert.Empty(LevelTest.Links());

        Press("LoadButton", 1);
        // Slot 1 was never written: the level stays in Load state and the bridge stays empty.
        Press("Savegame1.bridge");
        Assert.Equal(Ingame.State.Load, Ingame.instance.currentState);
        Assert.Empty(LevelTest.Links());
        Press("Savegame2.bridge");
        Assert.Equal(7, LevelTest.Links().Length);

        Press("LoadButton", 1);
        Press("CancelButton");
        Assert.Equal(Ingame.State.Normal, Ingame.instance.currentState);
        Assert.Null(GameObject.Find("Savegame2.bridge"));
        Assert.Equal(7, LevelTest.Links().Length);
    }

    [Fact]
    public void TheCreditsShowTheWebPageAndTheExitConfirmationQuitsOnlyOnYes()
    {
        Press("CreditsButton");
        Assert.Equal("Credits", Scene);
        Press("URLButton");
        Assert.Contains("Application.OpenURL: " + Scenes.WebURL, Host.Log);
        Press("BackButton");
        Assert.Equal("StartMenu", Scene);

        Press("ExitButton");
        Assert.Equal("ExitConfirmation", Scene);
        Press("NoButton");
        Assert.Equal("StartMenu", Scene);
        Press("ExitButton");
        // Run returns false once the player quits, so the quit caused by the Yes button shows as
        // false here.
        Assert.False(Launcher.Run("press YesButton"));
    }

    [Fact]
    public void TheDemoSplashShowsItsSecondPageAndThenGoesOn()
    {
        // The constructor's launch is dropped by resetting the host, and the player starts at the
        // splash scene instead.
        Host.Reset(DataPath);
        Launcher.Start("DemoSplashScreen");
        Host.Frames(30);
        Assert.Null(GameObject.Find("KaufenButton"));
        // This press shows the second page: WeiterButton goes and KaufenButton appears, and
        // pressing that opens the shop page and goes on to the world map.
        Press("WeiterButton");
        Assert.Null(GameObject.Find("WeiterButton"));
        Press("KaufenButton");
        Assert.Contains("Application.OpenURL: " + Scenes.ShopURL, Host.Log);
        Assert.Equal("WorldMap", Scene);
    }

    [Fact]
    public void ASeasonalWorldMovesTheMapOnlyInItsTimeFrame()
    {
        Press("PlayButton");
        Press("OKButton");
        var winter = TordeRel.Winterworld.Instance;
        // This sets a one-day frame six months from now, so today lies outside it; in March, for
        // example, the frame is September 1.
        winter.timeFrame = new TordeRel.TimeFrame { startMonth = DateTime.Now.AddMonths(6).Month, startDay = 1, days = 1 };
        Press("WinterworldButton");
        Assert.Equal(PersistentProfile.World.Default, WorldMapMover.world);
        Assert.Equal("The winter world opens in winter.", MessageText());
        Press("OKButton");
        Assert.Null(GameObject.Find("OKButton"));

        // A one-day frame starting today holds the current date, so the press moves the map, and
        // the 60 frames let the slide finish.
        winter.timeFrame = new TordeRel.TimeFrame { startMonth = DateTime.Now.Month, startDay = DateTime.Now.Day, days = 1 };
        Press("WinterworldButton", 60);
        Assert.Equal(PersistentProfile.World.Winterworld, WorldMapMover.world);
        var hook = GameObject.Find("WorldMovementHook").transform;
        // The hook is moved by minus the winter world's local position, which puts that child at
        // the hook parent's origin when the hook has no rotation or scale.
        Assert.Equal(-hook.Find("Winterworld").localPosition, hook.localPosition);
        Press("OKButton");
        Assert.NotNull(GameObject.Find("OKButton"));
        Press("OKButton");
        Assert.Null(GameObject.Find("OKButton"));

        Press("DefaultWorldButton", 60);
        Assert.Equal(Vector3.zero, hook.localPosition);
    }

    /// <summary>
    /// A curve that reaches its end early, as an S-curve does, still ends the slide after its time.
    /// </summary>
    [Fact]
    public void TheMapsSlideEndsAfterItsTimeAlsoWithACurveEndingEarlier()
    {
        Press("PlayButton");
        Press("OKButton");
        var mover = UnityEngine.Object.FindObjectOfType<WorldMapMover>();
        mover.relativeDistance = AnimationCurve.EaseInOut(0, 0, 0.5f, 1);
        mover.SetWorld(PersistentProfile.World.Default);
        Assert.True(mover.moving);
        Host.Frames(32);
        Assert.False(mover.moving);
    }

    /// <summary>
    /// Returns the message box's text with its line breaks made spaces, so a wrapped message
    /// compares against a single-line string.
    /// </summary>
    private static string MessageText()
    {
        return UnityEngine.Object.FindObjectOfType<TordeRel.MessageBox>().text.Replace("\n", " ");
    }

    [Fact]
    public void TheWorldMapsScoreButtonShowsNoLeaderboardToASignedOutPlayer()
    {
        Press("PlayButton");
        Press("OKButton");
        Press("ScoreButton");
        Assert.Contains("[GamersNetwork]: no player is signed in to show leaderboard Overall", Host.Log);
    }

    [Fact]
    public void ALockedRegionOrLevelDoesNotOpen()
    {
        Press("PlayButton");
        Press("OKButton");
        Press("Region1");
        Assert.Equal("WorldMap", Scene);
        Press("Region0");
        Press("Level1");
        Assert.Equal("Region0", Scene);
    }

    [Fact]
    public void ALevelOpensWhenTheLevelBeforeItWasPassedAndAWorldsFirstLevelIsOpen()
    {
        var profile = PlayerProfile.instance;
        Assert.False(RegionButtonHandler.IsLevelOpen(0, 1));
        // A pass with the car, even one marked unclean, is enough to open the next level.
        profile.GetLevelProfile(0, 0).passedVehicleUnclean.Set((int)VehicleId.Car);
        Assert.True(RegionButtonHandler.IsLevelOpen(0, 1));

        Assert.False(RegionButtonHandler.IsLevelOpen(1, 0));
        // Region 1's first level follows the last level of region 0, whose index is levelCount -
        // 1.
        profile.GetLevelProfile(0, LevelLoader.levelCount - 1).passedVehicle.Set((int)VehicleId.Car);
        Assert.True(RegionButtonHandler.IsLevelOpen(1, 0));
    }

    [Fact]
    public void TheDlc1WorldsRegionsOpenNeitherFromTheMapNorAsTheFirstSceneUntilItIsBought()
    {
        Press("PlayButton");
        Press("OKButton");
        Press("Region5");
        Assert.Equal("WorldMap", Scene);
        Launcher.Run("quit");
        Host.Reset(DataPath);
        Launcher.Start("Region5");
        Host.Frames(30);
        Assert.Equal("StartMenu", Scene);

        Press("PlayButton");
        var dlc1 = TordeRel.InAppStore.InAppStore.GetProduct(InAppStoreManager.Product.Dlc1.ToString());
        // The purchase is simulated by firing the store's success event for the product, after
        // which its world button and Region5 open.
        TordeRel.InAppStore.InAppStore.FireProductPurchaseSucceeded(dlc1, new TordeRel.InAppStore.InAppStorePurchaseInfo());
        Press("Dlc1WorldButton", 60);
        Press("Region5");
        Assert.Equal("Region5", Scene);
    }
}
