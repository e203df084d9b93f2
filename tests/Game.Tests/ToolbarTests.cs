/*
 * Checks the level toolbar through the press and drag helpers. Each material button sets what a
 * drag builds and what it takes from the 4000 budget. Undo reverses build and delete steps newest
 * first, Reset asks before clearing, the grid button switches snapping, and the state buttons stop
 * building. TrackTests checks which wood links get the track mark: level ones from an anchor, ones
 * continuing a track straight on, and ones joining two tracks. Links() lists each link as
 * material, endpoints and an optional track mark, in the order built.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolbarTests : LevelTest
{
    [Theory]
    [InlineData("WoodButton", "Wood (-4, 0) (-2, 3)", 450)]
    [InlineData("SteelButton", "Steel (-4, 0) (-2, 3)", 900)]
    [InlineData("CableButton", "Cable (-4, 0) (-2, 3)", 650)]
    [InlineData("ConcreteButton", "Concrete (-4, 0) (-4, 3)", 1600)]
    public void EachMaterialButtonBuildsItsMaterial(string button, string link, int cost)
    {
        // Pressing steel first makes every case a switch, and shows that pressing SteelButton
        // again keeps steel selected.
        Run("press SteelButton");
        Run("press " + button);
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));

        Assert.Equal(new[] { link }, Links());
        // Each case leaves 4000 minus its cost: wood's 450 leaves 3550.
        Assert.Equal(4000 - cost, Level.MoneyLeft);
    }

    [Fact]
    public void UndoTakesBackOneStepAtATimeNewestFirst()
    {
        Assert.Null(GameObject.Find("UndoButton"));
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Drag(new Vector2(-2, 3), new Vector2(0, 3));
        // Right-clicking (-3, 1.5), the middle of the first link, deletes it, which is itself an
        // undoable step.
        RightClick(new Vector2(-3, 1.5f));
        Assert.Equal(new[] { "Wood (-2, 3) (0, 3)" }, Links());

        Run("press UndoButton");
        // Undo puts the deleted link back at the end of the list.
        Assert.Equal(new[] { "Wood (-2, 3) (0, 3)", "Wood (-4, 0) (-2, 3)" }, Links());
        Run("press UndoButton");
        Assert.Equal(new[] { "Wood (-4, 0) (-2, 3)" }, Links());
        // Undoing the second link refunds its 450, leaving 3550.
        Assert.Equal(4000 - 450, Level.MoneyLeft);
        Run("press UndoButton");
        Assert.Empty(Links());
        Assert.Equal(4000, Level.MoneyLeft);

        // Two frames after everything is undone the button is gone, and pressing it anyway changes
        // nothing.
        Run("frames 2");
        Assert.True(UndoStack.instance.Empty);
        Assert.Null(GameObject.Find("UndoButton"));
        Run("press UndoButton");
        Assert.Empty(Links());
    }

    [Fact]
    public void ClearingTheBridgeAsksFirst()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Drag(new Vector2(-2, 3), new Vector2(0, 0));

        Run("press ResetButton");
        Run("frames 1");
        Assert.NotNull(GameObject.Find("ClearBridgeMenu"));
        // No closes the menu and keeps both links.
        Run("press No");
        Run("frames 1");
        Assert.Null(GameObject.Find("ClearBridgeMenu"));
        Assert.Equal(2, Links().Length);

        Run("press ResetButton");
        Run("frames 1");
        Run("press Yes");
        Run("frames 1");
        Assert.Null(GameObject.Find("ClearBridgeMenu"));
        Assert.Empty(Links());
        Assert.Equal(4000, Level.MoneyLeft);
        Assert.True(UndoStack.instance.Empty);
        // Links() is empty, yet two construction elements still remain after clearing.
        Assert.Equal(2, Bridge.GetAllConstructionElements().Count);
    }

    [Fact]
    public void TheGridButtonSwitchesToTheFineGridAndBack()
    {
        var plane = Object.FindObjectOfType<ConstructionPlane>();
        Run("press GridButton");
        Assert.Equal(ConstructionPlane.Grid.Grid8x8, plane.GetCurrentGrid());
        Assert.True(PlayerProfile.instance.HasPressedFineGridButton);

        // The fine grid keeps (-2.5, 1.5) as a joint; back on Grid4x4, (-3.4, 2.4) snaps to the
        // whole point (-3, 2).
        Drag(new Vector2(-4, 0), new Vector2(-2.5f, 1.5f));
        Assert.Equal(new[] { "Wood (-4, 0) (-2.5, 1.5)" }, Links());

        Run("press GridButton");
        Assert.Equal(ConstructionPlane.Grid.Grid4x4, plane.GetCurrentGrid());
        Drag(new Vector2(-4, 0), new Vector2(-3.4f, 2.4f));
        Assert.Contains("Wood (-4, 0) (-3, 2)", Links());
    }

    [Fact]
    public void TheStateButtonsChangeTheStateAndBuildingStops()
    {
        Run("press SimulateButton");
        Assert.Equal(Ingame.State.Simulate, Ingame.instance.currentState);
        // A drag while simulating builds nothing.
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Assert.Empty(Links());

        Run("press SaveButton");
        Assert.Equal(Ingame.State.Save, Ingame.instance.currentState);
        // Load follows Save directly, so the state buttons switch between each other without first
        // going back to building.
        Run("press LoadButton");
        Assert.Equal(Ingame.State.Load, Ingame.instance.currentState);
    }
}

public class TrackTests : LevelTest
{
    [Fact]
    public void ALevelLinkFromAnAnchorIsATrackAndASteepOneIsNot()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 0));
        // (4, 0) to (3, 2) climbs steeply from the right anchor, so it gets no track mark.
        Drag(new Vector2(4, 0), new Vector2(3, 2));

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 0) track", "Wood (4, 0) (3, 2)" }, Links());
    }

    [Fact]
    public void ATrackGoesOnOnlyStraightOnAndToAFreeSide()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 0));
        Drag(new Vector2(-2, 0), new Vector2(0, 0));
        // From the track end (0, 0), rising to (2, 1) is not straight on, and (-1, 1) turns back
        // toward the side already taken, so neither becomes a track.
        Drag(new Vector2(0, 0), new Vector2(2, 1));
        Drag(new Vector2(0, 0), new Vector2(-1, 1));

        Assert.Equal(new[]
        {
            "Wood (-4, 0) (-2, 0) track", "Wood (-2, 0) (0, 0) track", "Wood (0, 0) (2, 1)", "Wood (0, 0) (-1, 1)"
        }, Links());
    }

    [Fact]
    public void ALinkBetweenTwoTracksIsATrackAndOneMeetingNoneIsNot()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 0));
        Drag(new Vector2(4, 0), new Vector2(2, 0));
        Drag(new Vector2(-2, 0), new Vector2(0, 0));
        Drag(new Vector2(0, 0), new Vector2(2, 0));
        // The vertical link and the level link above it meet no track end going straight on, so
        // both stay plain.
        Drag(new Vector2(-2, 0), new Vector2(-2, 2));
        Drag(new Vector2(-2, 2), new Vector2(0, 2));

        Assert.Equal(new[]
        {
            "Wood (-4, 0) (-2, 0) track", "Wood (4, 0) (2, 0) track", "Wood (-2, 0) (0, 0) track",
            "Wood (0, 0) (2, 0) track", "Wood (-2, 0) (-2, 2)", "Wood (-2, 2) (0, 2)"
        }, Links());
    }

    [Fact]
    public void AnAnchorWithoutATrackSideHasTwoTracksAndTakesNone()
    {
        // Setting the anchor's private trackBuildType to None makes the same level link from it a
        // plain one.
        SetField(Bridge.GetJointAt(new Vector2(-4, 0)), "trackBuildType", TordeRel.TrackBuildType.None);
        Drag(new Vector2(-4, 0), new Vector2(-2, 0));

        Assert.Equal(new[] { "Wood (-4, 0) (-2, 0)" }, Links());
    }
}
