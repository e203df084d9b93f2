/*
 * Tests moving joints of the first level by mouse, using LevelTest's Drag, MouseAt and Run
 * commands on a bridge of two wood links built in the constructor. It checks the links, joints,
 * money left and undo. JointSelectionTests then pins down when a press counts as a long press.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Moves joints of the first level with the mouse: a long press on a joint, a drag, a release.
/// </summary>
public class JointMovingTests : LevelTest
{
    /// <summary>
    /// Every test starts from the links (-4, 0)-(-2, 3) and (-2, 3)-(0, 0), with the joint at (-2,
    /// 3) free to move.
    /// </summary>
    public JointMovingTests()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Drag(new Vector2(-2, 3), new Vector2(0, 0));
    }

    private static JointMover Mover
    {
        get { return Object.FindObjectOfType<JointMover>(); }
    }

    /// <summary>
    /// Presses on the joint and holds the mouse there for the long-press duration (0.25 s).
    /// </summary>
    private static void LongPress(Vector2 at)
    {
        MouseAt(at);
        Run("down 0");
        Run("frames 20");
    }

    private static void Release()
    {
        Run("up 0");
        Run("frames 2");
    }

    /// <summary>
    /// Long press, move and release with no checks in between, for tests that only look at the
    /// outcome.
    /// </summary>
    private static void MoveJoint(Vector2 from, Vector2 to)
    {
        LongPress(from);
        MouseAt(to);
        Release();
    }

    [Fact]
    public void AJointIsMovedByALongPressAndADragAndOneUndoPutsItBack()
    {
        LongPress(new Vector2(-2, 3));
        Assert.True(Mover.isInControl);
        Assert.NotNull(GameObject.Find("MoveHint"));
        MouseAt(new Vector2(-2, 4));
        Release();

        Assert.False(Mover.isInControl);
        Assert.Null(GameObject.Find("MoveHint"));
        Assert.Equal(new[] { "Wood (-4, 0) (-2, 4)", "Wood (-2, 4) (0, 0)" }, Links());
        Assert.Null(Bridge.GetJointAt(new Vector2(-2, 3)));
        // Both links now run between (-2, 4) and a point 2 across and 4 down, so each is sqrt(4 +
        // 16) = sqrt(20) long.
        Assert.All(Bridge.GetJointAt(new Vector2(-2, 4)).GetLinks(), l => Assert.Equal(Mathf.Sqrt(20), l.GetLength(), 3));
        // Each of the two longer links costs 500, against 450 before the move, which the undo
        // restores.
        Assert.Equal(4000 - 2 * 500, Level.MoneyLeft);

        Run("press UndoButton");
        Run("frames 2");
        // Undo rebuilds the links, so they come back in a different order.
        Assert.Equal(new[] { "Wood (-2, 3) (0, 0)", "Wood (-4, 0) (-2, 3)" }, Links());
        Assert.Equal(4000 - 2 * 450, Level.MoneyLeft);
    }

    [Fact]
    public void AMoveThatMakesALinkTooLongOrCostsTooMuchIsRefused()
    {
        // At (-2, 5) each link would be sqrt(4 + 25), about 5.39, long; the move is refused as too
        // long and the links stay as they were.
        MoveJoint(new Vector2(-2, 3), new Vector2(-2, 5));
        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)", "Wood (-2, 3) (0, 0)" }, Links());

        // With 950 available, the two 450 links leave 50, while moving to (-2, 4) would need 2 *
        // 500 = 1000, so this move is refused for money.
        SetField(Level, "MoneyTotalAvailable", 950);
        Level.SetRequireMoneyLeftUpdate();
        MoveJoint(new Vector2(-2, 3), new Vector2(-2, 4));
        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)", "Wood (-2, 3) (0, 0)" }, Links());
        Assert.Equal(50, Level.MoneyLeft);
        Assert.False(Mover.isInControl);
    }

    [Fact]
    public void AShortPressMovesNothingAndStillBuilds()
    {
        MouseAt(new Vector2(-2, 3));
        Run("down 0");
        // Five frames are short of a long press, so the press starts building instead, as the
        // BuildingHint shows.
        Run("frames 5");
        Assert.NotNull(GameObject.Find("BuildingHint"));
        Release();
        Assert.False(Mover.isInControl);

        Drag(new Vector2(-2, 3), new Vector2(0, 3));
        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)", "Wood (-2, 3) (0, 0)", "Wood (-2, 3) (0, 3)" }, Links());
    }

    [Fact]
    public void AJointDroppedOnAnotherJointIsMergedWithIt()
    {
        // Builds (4, 0)-(2, 3), whose free joint is then dropped on (0, 0), leaving that joint
        // with two links and no joint at (2, 3).
        Drag(new Vector2(4, 0), new Vector2(2, 3));

        MoveJoint(new Vector2(2, 3), new Vector2(0, 0));

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)", "Wood (-2, 3) (0, 0)", "Wood (4, 0) (0, 0)" }, Links());
        Assert.Null(Bridge.GetJointAt(new Vector2(2, 3)));
        Assert.Equal(2, Bridge.GetJointAt(new Vector2(0, 0)).GetLinks().Count);
    }
}

/// <summary>
/// What makes a press a long press on a joint, as the level's input settings set it: held for the
/// long-press duration within the move tolerance, on a joint that may be moved.
/// </summary>
public class JointSelectionTests : LevelTest
{
    /// <summary>
    /// Moves the mouse to offsetX pixels right of the plane position.
    /// </summary>
    private static void MouseNear(Vector2 planePosition, float offsetX)
    {
        // Converts the plane position to world space and then to screen pixels, so the offset is
        // in pixels.
        var screen = Camera.main.WorldToScreenPoint(BridgeController.CoordWorld(planePosition));
        Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x + offsetX, screen.y));
    }

    [Fact]
    public void APressIsLongWhenHeldForTheDurationWithinTheTolerance()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        var mover = Object.FindObjectOfType<JointMover>();

        MouseAt(new Vector2(-2, 3));
        Run("down 0");
        // After 12 frames the press is not yet long; moving 5 pixels keeps it alive, and 8 more
        // frames, 20 in all, make it long.
        Run("frames 12");
        Assert.False(mover.isInControl);
        MouseNear(new Vector2(-2, 3), 5);
        Run("frames 8");
        Assert.True(mover.isInControl);
        Run("up 0");
        Run("frames 2");

        MouseAt(new Vector2(-2, 3));
        Run("down 0");
        Run("frames 2");
        // A 15-pixel move breaks the press, so even 30 further frames do not make it long.
        MouseNear(new Vector2(-2, 3), 15);
        Run("frames 30");
        Assert.False(mover.isInControl);
    }

    [Fact]
    public void AnAnchorIsNeverSelected()
    {
        // (-4, 0) is an anchor of the level, and holding on it for the full duration never gives
        // the mover control.
        MouseAt(new Vector2(-4, 0));
        Run("down 0");
        Run("frames 20");
        Assert.False(Object.FindObjectOfType<JointMover>().isInControl);
    }
}
