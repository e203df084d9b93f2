/*This script is used to make the world map sliding in with a nice animation*/
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using TordeRel;
using WorldMapMoverInternal = TordeRel.WorldMapMoverInternal;

/// <summary>
/// Slides the world map and the world-name strip together so that the chosen world's child sits at
/// the hook origin. Only one world is current at a time, and it is held both statically and in the
/// player profile.
/// </summary>
public class WorldMapMover : MonoBehaviour
{   
    public event Action<PersistentProfile.World> WorldSet;

    /// <summary>The static world of the game.</summary>
    public static PersistentProfile.World world { get; private set; }

    //the time in which the world is changed
    public float time = 0.5f;

    // curve to adjust the speed by which the world is moved
    //linear movementt would be 0 - 1, for S-curve use 0 - 0.2, 0.85 - 1
    public AnimationCurve relativeDistance = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private Dictionary<PersistentProfile.World, WorldMapMoverInternal.PositionPair> positionPairs = new Dictionary<PersistentProfile.World, WorldMapMoverInternal.PositionPair>();

    private Transform slidingWorld, slidingWorldName; 

    private WorldMapMoverInternal.PositionPair positionPair;

    // currenctly active movement
    private float movementAmount;
    
    private WorldMapMoverInternal.PositionPair sourcePositionPair, targetPositionPair;
    
    //runtime of the current movement
    private float currentTime; 

    private void Awake()
    {
        var worlds = Enum.GetValues(typeof (PersistentProfile.World)).Cast <PersistentProfile.World>();
        slidingWorld = transform.FindChild("WorldMovementHook", recursive: true);
        slidingWorldName = transform.FindChild("WorldNameMovementHook", recursive: true);
        //store the inverse position pair for all possible worlds so we don't need to calculate 
        //them eveytime (these values are used as target vectors during world switch
        foreach (var world in worlds)
        {
            var worldName = world.ToString();
            // Every enum value needs a child with exactly that name under both hooks, or Awake
            // throws here.
            var worldMapTransform = slidingWorld.Find(worldName);
            var worldNameMapTransform = slidingWorldName.Find(worldName);
            // The negated local position is the hook offset that centres that child. For example,
            // a child at (800, 0, 0) gives a target of (-800, 0, 0).
            positionPairs[world] = new WorldMapMoverInternal.PositionPair(-worldMapTransform.localPosition,
                -worldNameMapTransform.localPosition);
        }

        // The first enum value is only a seed. The jump below overwrites the source and target
        // before anything is drawn.
        positionPair = positionPairs[PersistentProfile.World.Default];
        sourcePositionPair = positionPair;
        targetPositionPair = positionPair;
        JumpToCurrentWorldMap();
        // currentTime must equal time so that moving reads false after the instant jump, which
        // reset it to 0.
        currentTime = time;
    }

    private void JumpToCurrentWorldMap()
    {
        SetWorld(PlayerProfile.instance.GetCurrentWorld());
        ExecuteJumpToCurrentWorldMap();
    }

    private void ExecuteJumpToCurrentWorldMap()
    {
        movementAmount = 1;
        UpdatePositionFromMovementAmount();
    }

    private void Update()
    {
        UpdatePosition(Time.deltaTime);
    }

    private void UpdatePosition(float deltaTime)
    {
        // The time runs on to the end of the slide, so moving ends, even when the curve reaches 1
        // before it; the curve is read until it reaches 1. If it never evaluates to 1 or more, the
        // lerp keeps re-evaluating past the end of the curve.
        currentTime += deltaTime;
        if (movementAmount < 1f)
        {
            movementAmount = relativeDistance.Evaluate(currentTime/time);
        }
        UpdatePositionFromMovementAmount();
    }

    private void UpdatePositionFromMovementAmount()
    {
        slidingWorld.localPosition = Vector3.Lerp(sourcePositionPair.world, targetPositionPair.world,
            movementAmount);
        slidingWorldName.localPosition = Vector3.Lerp(sourcePositionPair.worldName, targetPositionPair.worldName,
            movementAmount);
    }

    /// <summary>
    /// Locked or out-of-season worlds fall back to Adventure before anything is stored. This means
    /// the profile and the event never see an unavailable world.
    /// </summary>
    public void SetWorld(PersistentProfile.World world)
    {
        //prevent jumping to disabled worlds (can happen when resetting the profile)
        if (world == PersistentProfile.World.ClimberWorld)
        {
            if (!Dlc1.Instance.IsAcquired())
            {
                world = PersistentProfile.World.Adventure;
            }
        }
        else if (world == PersistentProfile.World.WinterWorld)
        {
            if (!Winterworld.Instance.IsWorldAvailable())
            {
                world = PersistentProfile.World.Adventure;
            }
        }
        else if (world == PersistentProfile.World.EasterWorld)
        {
            if (!Easterworld.Instance.IsWorldAvailable())
            {
                world = PersistentProfile.World.Adventure;
            }
        }
        else if (world == PersistentProfile.World.HalloweenWorld)
        {
            if (!Halloweenworld.Instance.IsWorldAvailable())
            {
                world = PersistentProfile.World.Adventure;
            }
        }

        WorldMapMover.world = world;
        // The slide starts from the current hook positions rather than the previous target. A
        // world change during a slide therefore continues smoothly without snapping.
        sourcePositionPair = new WorldMapMoverInternal.PositionPair(slidingWorld.localPosition,
            slidingWorldName.localPosition);
        targetPositionPair = positionPairs[world];
        PlayerProfile.instance.SetCurrentWorld(world);
        // Both values are reset so the slide restarts from 0 and moving reads true until time has
        // elapsed.
        movementAmount = 0;
        currentTime = 0;
        if (WorldSet != null)
        {
            WorldSet(world);
        }
    }

    public PersistentProfile.World GetWorld()
    {
        return PlayerProfile.instance.GetCurrentWorld();
    }

    public bool moving
    {
        // This is true for the whole slide duration, including any time spent after the curve has
        // already reached 1.
        get { return currentTime < time; }
    }
}
