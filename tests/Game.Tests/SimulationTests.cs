/*
 * Drives the first level through the harness's Run, Drag and Links helpers, from building through
 * pressing Simulate and back to Edit. It checks which joints get rigid bodies, which links break,
 * how checkpoints mark a pass and what the profile records. SimulationTests starts every test from
 * the level's default save, so coordinates such as (-2, 3) name joints of that saved bridge. Rigid
 * bodies exist only while simulating, so joint moves must follow SimulateButton. ProgressTests
 * works on PlayerProfile directly. TrackBreakingTests builds its own three links to compare a
 * track with a plain link.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Simulates the first level's reference bridge, its default save.
/// </summary>
public class SimulationTests : LevelTest
{
    /// <summary>
    /// Ten frames let the scene finish loading the saved bridge before any test reads Links() or
    /// looks up joints. The pair 0, 0 is the same pair later passed to IsAccomplished(0, 0, ...).
    /// </summary>
    public SimulationTests()
    {
        SavegameController.Instance.LoadDefaultSaveWithScene(0, 0);
        Run("frames 10");
    }

    /// <summary>
    /// Coordinates here are construction-plane points, not world positions; every test in this
    /// class goes through this lookup.
    /// </summary>
    private static BridgeJoint Joint(Vector2 at)
    {
        return Bridge.GetJointAt(at);
    }

    /// <summary>
    /// Moves the joint's rigid body as the engine's physics would.
    /// </summary>
    private static void MoveJointBody(Vector2 from, Vector2 to)
    {
        // CoordWorld converts the plane point to world space. The ten frames that follow let
        // physics act on the new stretch, so break checks belong after this returns. Called while
        // editing, the joint has no Rigidbody and this line fails.
        Joint(from).GetComponent<Rigidbody>().position = BridgeController.CoordWorld(to);
        Run("frames 10");
    }

    private static Checkpoint[] Checkpoints
    {
        // Sorted left to right by plane x, so index 0 is the leftmost checkpoint. The array is
        // rebuilt on every read, including once per vehicle in the skipped-checkpoint test.
        get { return Bridge.GetCheckpoints().OrderBy(c => BridgeController.CoordPlane(c.transform.position).x).ToArray(); }
    }

    private static void Enter(Checkpoint checkpoint, Vehicle vehicle)
    {
        // Calls the trigger handler directly instead of waiting for a collision, so each test
        // picks which vehicle passes which checkpoint and in what order. RequireReceiver makes
        // Unity report an error if nothing handles the message; the one frame lets the checkpoint
        // react.
        checkpoint.gameObject.SendMessage("OnTriggerEnter", vehicle.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
        Run("frames 1");
    }

    [Fact]
    public void TheSimulationRunsUntilEditingAndTheBridgeComesBackAsBuilt()
    {
        // Kept to prove that both a drag during simulation and the return to editing leave the
        // built links unchanged.
        var built = Links();
        Run("press SimulateButton");
        Run("frames 2");
        Assert.True(Bridge.isSimulationRunning);
        Assert.Equal(2, Object.FindObjectsOfType<Vehicle>().Length);
        // (-2, 3) is a free joint and gets a body for simulation; the anchor at (-4, 0) stays
        // fixed without one.
        Assert.NotNull(Joint(new Vector2(-2, 3)).GetComponent<Rigidbody>());
        Assert.Null(Joint(new Vector2(-4, 0)).GetComponent<Rigidbody>());

        Drag(new Vector2(0, 0), new Vector2(1, -2));
        Assert.Equal(built, Links());
        // A 0.02 shift keeps the bridge intact, so the checks below show the joint returns to its
        // built (-2, 3) rather than keeping its simulated position.
        MoveJointBody(new Vector2(-2, 3), new Vector2(-2, 3.02f));

        Run("press EditButton");
        Run("frames 2");
        Assert.False(Bridge.isSimulationRunning);
        Assert.Empty(Object.FindObjectsOfType<Vehicle>());
        Assert.Equal(built, Links());
        Assert.Equal(new Vector2(-2, 3), Joint(new Vector2(-2, 3)).GetCurrentPos());
        Assert.Null(Joint(new Vector2(-2, 3)).GetComponent<Rigidbody>());
        // The saved bridge has seven links, so the drag that was ignored while simulating now
        // makes eight.
        Drag(new Vector2(0, 0), new Vector2(1, -2));
        Assert.Equal(8, Links().Length);
    }

    [Fact]
    public void ALinkStretchedBeyondItsBreakForceBreaksAndOneWithinItHolds()
    {
        Run("press SimulateButton");
        // A 0.05 stretch stays within the break force; 0.5 on the same joint exceeds it, breaking
        // a link and clearing isBridgeIntact.
        MoveJointBody(new Vector2(-2, 3), new Vector2(-2, 3.05f));
        Assert.True(Bridge.isBridgeIntact);

        MoveJointBody(new Vector2(-2, 3), new Vector2(-2, 3.5f));
        Assert.False(Bridge.isBridgeIntact);
        Assert.Contains(Object.FindObjectsOfType<BridgeLink>(), l => l.IsBroken());

        Run("press EditButton");
        Run("frames 2");
        // Returning to edit restores all seven built links, the broken one included.
        Assert.Equal(7, Links().Length);
    }

    [Fact]
    public void ALinkPullsItsJointsTogetherAndACableIsNeverPressed()
    {
        // Stretching a length of 2 to 2.1 gives a negative, pulling force for wood and cable
        // alike; compressing to 1.9 pushes back for wood, while a cable yields exactly zero.
        Assert.True(Bridge.ComputeLinkForce(BridgeLinkType.Wood, 2, 2.1f) < 0);
        Assert.True(Bridge.ComputeLinkForce(BridgeLinkType.Wood, 2, 1.9f) > 0);
        Assert.True(Bridge.ComputeLinkForce(BridgeLinkType.Cable, 2, 2.1f) < 0);
        Assert.Equal(0, Bridge.ComputeLinkForce(BridgeLinkType.Cable, 2, 1.9f));
    }

    [Fact]
    public void TheLevelIsAccomplishedWhenEveryVehicleHasPassedEveryCheckpoint()
    {
        Run("press SimulateButton");
        Run("frames 2");
        var vehicles = Bridge._vehicles.ToArray();
        var checkpoints = Checkpoints;

        // The same vehicle entering twice does not pass the checkpoint; it counts as passed only
        // once both vehicles have entered.
        Enter(checkpoints[0], vehicles[0]);
        Enter(checkpoints[0], vehicles[0]);
        Assert.False(checkpoints[0].IsPassed());
        Enter(checkpoints[0], vehicles[1]);
        Assert.True(checkpoints[0].IsPassed());
        Enter(checkpoints[1], vehicles[0]);
        Enter(checkpoints[1], vehicles[1]);
        // Two frames let the level react to the last checkpoint before the profile and UI are
        // read.
        Run("frames 2");

        var profile = PlayerProfile.instance;
        // false asks for a clean pass, as opposed to the free-build pass that true asks for in the
        // last test.
        Assert.True(profile.IsAccomplished(0, 0, false));
        Assert.NotNull(GameObject.Find("PassedWithCar"));
        Assert.False(Ingame.instance.IsShowingMessage());
        var score = Level.GetTotalScore();
        Assert.True(score > 0);
        Assert.Equal(score, profile.GetGlobalScore());
        // The logged score is the same value added to the global score.
        Assert.Contains(Host.Log, line => line == "Level accomplished with Car: score " + score);

        // Quitting and restarting on the same data path shows that the pass and the score were
        // written out, not just held in memory.
        Launcher.Run("quit");
        Host.Reset(DataPath);
        Launcher.Start(Scenes.FirstLevel);
        Host.Frames(30);
        Assert.True(PlayerProfile.instance.IsAccomplished(0, 0, false));
        Assert.Equal(score, PlayerProfile.instance.GetGlobalScore());
    }

    [Fact]
    public void ASkippedCheckpointShowsTheMissedMessageInstead()
    {
        Run("press SimulateButton");
        Run("frames 2");
        foreach (var vehicle in Bridge._vehicles.ToArray())
        {
            // Every vehicle enters only the second checkpoint, skipping the first.
            Enter(Checkpoints[1], vehicle);
        }
        Run("frames 2");

        // Not even a free-build pass (true) is recorded when a checkpoint is missed.
        Assert.False(PlayerProfile.instance.IsAccomplished(0, 0, true));
        Assert.True(Ingame.instance.IsShowingMessage());
        Assert.Null(GameObject.Find("PassedWithCar"));
        Assert.NotNull(GameObject.Find("MessageCheckpointMissed(Clone)"));
    }

    [Fact]
    public void APassWithOtherMaterialsOrOverTheBudgetIsAFreeBuildPass()
    {
        // With wood unavailable, the same full run counts only as a free-build pass. It is
        // recorded under true, not false, still stores Car as the vehicle, and adds nothing to the
        // global score.
        Level.isWoodAvailable = false;
        Run("press SimulateButton");
        Run("frames 2");
        foreach (var checkpoint in Checkpoints)
        {
            foreach (var vehicle in Bridge._vehicles.ToArray())
            {
                Enter(checkpoint, vehicle);
            }
        }
        Run("frames 2");

        Assert.False(PlayerProfile.instance.IsAccomplished(0, 0, false));
        Assert.True(PlayerProfile.instance.IsAccomplished(0, 0, true));
        Assert.Equal(VehicleId.Car, PlayerProfile.instance.GetMaximumVehicleId(0, 0));
        Assert.Equal(0, PlayerProfile.instance.GetGlobalScore());
    }
}

/// <summary>
/// The progress the profile keeps for the levels and what it tells of a region.
/// </summary>
public class ProgressTests : LevelTest
{
    [Fact]
    public void ALevelKeepsItsBestScorePerVehicleAndTheGlobalScoreSumsTheLevelsBest()
    {
        var profile = PlayerProfile.instance;
        // The lower Car result of 500 does not replace the level's best of 1000.
        profile.NotifyCurrentLevelAccomplished(VehicleId.Car, 1000, false);
        profile.NotifyCurrentLevelAccomplished(VehicleId.Car, 500, false);
        Assert.Equal(1000, profile.GetGlobalScore());

        // Truck's 3000 becomes the level's best, so the global score is 3000 rather than 1000 +
        // 3000. The Juggernaut 9000 is a free-build result (true): it stays out of the score but
        // still raises the maximum vehicle.
        profile.NotifyCurrentLevelAccomplished(VehicleId.Truck, 3000, false);
        profile.NotifyCurrentLevelAccomplished(VehicleId.Juggernaut, 9000, true);
        Assert.Equal(3000, profile.GetGlobalScore());
        Assert.Equal(VehicleId.Juggernaut, profile.GetMaximumVehicleId(0, 0));
    }

    [Fact]
    public void ARegionIsAccomplishedWhenEachLevelIsPassedWithTheVehicleOrAHeavierOne()
    {
        var profile = PlayerProfile.instance;
        for (int level = 0; level < LevelLoader.levelCount; level++)
        {
            // Every level of region 1 is passed with Truck. That satisfies the plain and Truck
            // checks, but not Juggernaut, a heavier vehicle than the one used.
            profile.GetLevelProfile(1, level).passedVehicle.Set((int)VehicleId.Truck);
        }
        Assert.True(profile.IsRegionAccomplished(1, false));
        Assert.True(profile.IsRegionTruckAccomplished(1, false));
        Assert.False(profile.IsRegionJuggernautAccomplished(1, false));

        // Level 11 is left with only a free-build Car pass, so the region counts only when
        // free-build passes are included (true).
        profile.GetLevelProfile(1, 11).passedVehicle.Set((int)VehicleId.None);
        profile.GetLevelProfile(1, 11).passedVehicleUnclean.Set((int)VehicleId.Car);
        Assert.False(profile.IsRegionAccomplished(1, false));
        Assert.True(profile.IsRegionAccomplished(1, true));
        Assert.False(profile.IsDefaultWorldCompletedWithTrucks());
    }

    [Fact]
    public void TheLevelsPassMarkLetsGoOfTheProfileWhenTheLevelIsLeft()
    {
        // Reads the private VehiclePassedIDChanged event by reflection. It has subscribers while
        // the level is open and must be null once BackButton has left the level.
        var passed = typeof(PlayerProfile).GetField("VehiclePassedIDChanged", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.NotNull(passed.GetValue(PlayerProfile.instance));
        Run("press BackButton");
        Run("frames 10");
        Assert.Null(passed.GetValue(PlayerProfile.instance));
    }
}

/// <summary>
/// Builds a diagonal link and two level track links from the left anchor, then stretches one track
/// and the diagonal by the same amount to show only the track breaks.
/// </summary>
public class TrackBreakingTests : LevelTest
{
    [Fact]
    public void ALinkBetweenJointsThatOnlyTracksHoldBreaksSooner()
    {
        Drag(new Vector2(-4, 0), new Vector2(-2, 3));
        Drag(new Vector2(-4, 0), new Vector2(-2, 0));
        Drag(new Vector2(-2, 0), new Vector2(0, 0));
        Run("press SimulateButton");
        Run("frames 2");

        // (2, 3) is the direction of the diagonal from (-4, 0) to (-2, 3), so this stretches that
        // link by 0.17. Moving (0, 0) to (0.17, 0) stretches the second track link by the same
        // 0.17.
        var stretched = new Vector2(-2, 3) + new Vector2(2, 3).normalized * 0.17f;
        Bridge.GetJointAt(new Vector2(-2, 3)).GetComponent<Rigidbody>().position = BridgeController.CoordWorld(stretched);
        Bridge.GetJointAt(new Vector2(0, 0)).GetComponent<Rigidbody>().position = BridgeController.CoordWorld(new Vector2(0.17f, 0));
        Run("frames 10");

        var broken = Object.FindObjectsOfType<BridgeLink>().Where(l => l.IsBroken()).ToArray();
        // Exactly one link breaks and it is a track, so the same stretch holds the plain diagonal.
        Assert.Single(broken);
        Assert.True(broken[0].IsTrack);
    }
}
