/*
 * LevelTest gives every derived test a freshly started first level, because xUnit makes a new
 * instance for each test and the constructor launches the level and runs 30 frames. The helpers
 * turn bridge-plane positions into screen points through the main camera. They then send mouse and
 * frame commands through Launcher.Run, and each command must be accepted or the test fails at
 * once. Links renders the bridge's links as strings so a test compares the whole layout at once.
 * The level starts with 4000 to spend, which the cost assertions count down from.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game in the first level, as `dotnet run --project Player -- Region0Level0` does,
/// and builds with the mouse through the Player's commands.
/// </summary>
public abstract class LevelTest : WorldTest
{
    protected LevelTest()
    {
        Launcher.Start(Scenes.FirstLevel);
        Host.Frames(30);
    }

    protected static BridgeController Bridge
    {
        get { return BridgeController.instance; }
    }

    protected static LevelController Level
    {
        get { return LevelController.Instance; }
    }

    internal static void Run(string command)
    {
        Assert.True(Launcher.Run(command));
    }

    internal static void MouseAt(Vector2 planePosition)
    {
        // CoordWorld maps the 2D bridge position into the world before the camera projects it to
        // the screen.
        var screen = Camera.main.WorldToScreenPoint(BridgeController.CoordWorld(planePosition));
        // The invariant culture keeps a dot as the decimal sign in the command text, whatever the
        // machine's locale.
        Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y));
        // Two frames let the game read the new mouse position before the next command.
        Run("frames 2");
    }

    internal static void Drag(Vector2 from, Vector2 to)
    {
        MouseAt(from);
        Run("down 0");
        // The frames between press and move let the press register on the start joint before the
        // mouse leaves it.
        Run("frames 2");
        MouseAt(to);
        Run("up 0");
        Run("frames 2");
    }

    protected static void RightClick(Vector2 at)
    {
        MouseAt(at);
        // Button 1 is the right button; press and release are one frame apart.
        Run("down 1");
        Run("frames 1");
        Run("up 1");
        Run("frames 2");
    }

    internal static string[] Links()
    {
        // Each link reads as type, start, end and an optional " track", for example "Wood (-4, 0)
        // (-2, 3)" or "Wood (-4, 0) (1, 0) track".
        return Bridge.GetCurrentBridgeLinks()
            .Select(l => string.Format(CultureInfo.InvariantCulture, "{0} ({1}, {2}) ({3}, {4}){5}", l.linkType, l.posFrom.x, l.posFrom.y, l.posTo.x, l.posTo.y,
                l.isTrack == BuildTrackMode.Track ? " track" : ""))
            .ToArray();
    }
}

public class BuildingTests : LevelTest
{
    [Fact]
    public void ALinkIsBuiltByDraggingFromAJoint()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)" }, Links());
        // This wood link, about 3.61 long, costs 450.
        Assert.Equal(4000 - 450, Level.MoneyLeft);
        // The counter shows one link built against the level's 10.
        Assert.Equal("1 / 10", GameObject.Find("LinkCounter").GetComponent<tk2dTextMesh>().text);
        Assert.False(UndoStack.instance.Empty);

        // The second link starts on the end joint of the first, so that joint is shared and holds
        // two links; two links at 450 each cost 900.
        Drag(new Vector2(-2, 3), new Vector2(0, 0));
        Assert.Equal(2, Links().Length);
        Assert.Equal(2, Bridge.GetJointAt(new Vector2(-2, 3)).GetLinks().Count);
        Assert.Equal(4000 - 900, Level.MoneyLeft);
    }

    [Fact]
    public void TheLinkBeingDraggedIsAPreviewThatCostsOnlyInTheBuildingBudget()
    {
        MouseAt(new Vector2(-4, 0));
        Run("down 0");
        Run("frames 2");
        MouseAt(new Vector2(-2, 3));

        // While the button is held, the only link is a preview element.
        var preview = Bridge.GetAllConstructionElements().OfType<BridgeLink>().Single();
        Assert.True(preview.IsBuildingUIElement);
        Assert.True(BridgeController.AreJointPositionsTheSame(new Vector2(-2, 3), preview.GetJoint(1).GetOriginalPos()));
        // The preview does not spend MoneyLeft; only MoneyLeftIncludingBuildingUI subtracts its
        // 450.
        Assert.Equal(4000, Level.MoneyLeft);
        Assert.Equal(4000 - 450, Level.MoneyLeftIncludingBuildingUI);

        // Moving the mouse moves the preview's free end, and the link is built where the button is
        // released.
        MouseAt(new Vector2(-3, 2));
        preview = Bridge.GetAllConstructionElements().OfType<BridgeLink>().Single();
        Assert.True(BridgeController.AreJointPositionsTheSame(new Vector2(-3, 2), preview.GetJoint(1).GetOriginalPos()));

        Run("up 0");
        Run("frames 2");
        Assert.DoesNotContain(Bridge.GetAllConstructionElements(), e => e.IsBuildingUIElement);
        Assert.Equal(new[] { "Wood (-4, 0) (-3, 2)" }, Links());
    }

    [Fact]
    public void ALinkTooLongForItsMaterialEndsWithinReach()
    {
        // The drag asks for a length of 7; the built link stops at (1, 0), length 5, along the
        // same line.
        Drag(new Vector2(-4, 0), new Vector2(3, 0));

        Assert.Equal(new[] { "Wood (-4, 0) (1, 0) track" }, Links());
    }

    [Fact]
    public void NothingIsBuiltFromAPointWithoutAJoint()
    {
        // (0, 3) has no joint, so the drag builds nothing and the money stays at 4000.
        Drag(new Vector2(0, 3), new Vector2(2, 3));

        Assert.Empty(Links());
        Assert.Equal(4000, Level.MoneyLeft);
    }

    [Fact]
    public void ALinkOnABuiltLinkIsRefused()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 0));
        // This drag would overlap the built link, and the next one lies inside it; both are
        // refused.
        Drag(new Vector2(-4, 0), new Vector2(0, 0));
        Drag(new Vector2(-2, 0), new Vector2(-3, 0));

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 0) track" }, Links());
    }

    /// <summary>
    /// A link ended on a joint where it cannot be built (here, twice the same link) goes on from
    /// that joint: the next click builds from there.
    /// </summary>
    [Fact]
    public void ARefusedEndOnAJointStartsTheNextLinkThere()
    {
        // The second drag repeats the first link and is refused, which leaves (-2, 3) as the start
        // of the next link. A single click at (0, 0), without dragging, then builds from there.
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        MouseAt(new Vector2(0, 0));
        Run("down 0");
        Run("frames 2");
        Run("up 0");
        Run("frames 2");

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)", "Wood (-2, 3) (0, 0)" }, Links());
    }

    [Fact]
    public void ALinkIsRemovedWithTheRightButtonAndAnchorsStay()
    {
        // A right click on an anchor joint leaves it in place.
        RightClick(new Vector2(-4, 0));
        Assert.NotNull(Bridge.GetJointAt(new Vector2(-4, 0)));

        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        // (-3, 1.5) is the middle of the link from (-4, 0) to (-2, 3), so the click hits the link.
        // Removing it refunds the 450 and removes the free joint at (-2, 3), while the anchor
        // stays.
        RightClick(new Vector2(-3, 1.5f));

        Assert.Empty(Links());
        Assert.Equal(4000, Level.MoneyLeft);
        Assert.Null(Bridge.GetJointAt(new Vector2(-2, 3)));
        Assert.NotNull(Bridge.GetJointAt(new Vector2(-4, 0)));
    }
}

public class BuildingLimitTests : LevelTest
{
    [Fact]
    public void ALinkOverTheBudgetIsNotBuilt()
    {
        SetField(Level, "MoneyTotalAvailable", 500);
        // Asks the level to work out MoneyLeft again from the new total of 500.
        Level.SetRequireMoneyLeftUpdate();

        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Drag(new Vector2(-2, 3), new Vector2(0, 0));

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)" }, Links());
        // 500 - 450 leaves 50, too little for a second 450 link, and no message is shown for it.
        Assert.Equal(50, Level.MoneyLeft);
        Assert.False(Ingame.instance.IsShowingMessage());
    }

    [Fact]
    public void ALinkOverTheLinkLimitIsNotBuiltAndTheMessageShows()
    {
        Bridge.MaximumAllowedLinks = 1;

        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Drag(new Vector2(-2, 3), new Vector2(0, 0));

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)" }, Links());
        Assert.True(Ingame.instance.IsShowingMessage());
        // The message is an instantiated copy, hence "(Clone)" in its name.
        var message = GameObject.Find("MessageTooManyLinksBuilt(Clone)");
        Assert.Equal("You have built as many links as this level allows.", message.GetComponent<tk2dTextMesh>().text);
    }
}

public class BuildingRuleTests : LevelTest
{
    [Fact]
    public void AMaterialTheLevelLacksIsNotBuilt()
    {
        Level.isSteelAvailable = false;
        // With steel off, choosing steel makes the drag build nothing; switching back to wood on
        // the same drag builds.
        GameInputController.instance.SetCurrentBuildType(BridgeLinkType.Steel);
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Assert.Empty(Links());

        GameInputController.instance.SetCurrentBuildType(BridgeLinkType.Wood);
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Assert.Single(Links());
    }

    [Fact]
    public void CostsGrowWithLengthAndAreRoundedDownToFifty()
    {
        // A link of about 2.24 costs 300 and one of 4 costs 500.
        Drag(new Vector2(-4, 0), new Vector2(-3, 2));
        Assert.Equal(4000 - 300, Level.MoneyLeft);
        Drag(new Vector2(4, 0), new Vector2(0, 0));
        Assert.Equal(4000 - 300 - 500, Level.MoneyLeft);
    }

    [Fact]
    public void TheLevelIsKnownFromItsSceneName()
    {
        // The first level is Region0Level0, so both indices are 0.
        Assert.Equal(0, LevelLoader.Instance.currentLevel);
        Assert.Equal(0, RegionLoader.Instance.currentRegion);

        int region, level;
        Identifier.ExtractRegionAndLevel("Region12Level3", out region, out level);
        Assert.Equal(new[] { 12, 3 }, new[] { region, level });
        // A part missing from the name gives -1: "Region2" has no level, and the start menu's name
        // has neither.
        Identifier.ExtractRegionAndLevel("Region2", out region, out level);
        Assert.Equal(new[] { 2, -1 }, new[] { region, level });
        Identifier.ExtractRegionAndLevel(Scenes.StartMenu, out region, out level);
        Assert.Equal(new[] { -1, -1 }, new[] { region, level });
    }

    [Fact]
    public void AfterAResetTheRegionIsTakenFromTheSceneToLoadItAndToCompare()
    {
        var regions = RegionLoader.Instance;
        regions.Reset();
        // After a reset, the region to load comes from the active scene, and Region0 is loaded
        // after 10 frames.
        regions.LoadCurrentRegion();
        Run("frames 10");
        Assert.Equal("Region0", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        regions.Reset();
        // Loading region 0 after a reset counts as the same region as before.
        regions.LoadRegion(0);
        Assert.True(regions.IsCurrentRegionSameAsPreviousRegion());
    }
}
