using System;
using System.Collections.Generic;
using TordeRel;
using UnityEngine;

/// <summary>
/// A joint of the bridge: the links attached to it and its position on the construction plane.
/// Grounded joints are the level's anchors; they are never removed.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeJoint")]
public class BridgeJoint : BridgeConstructionElement
{
    public static bool pinAllJoints { get; set; }

    [SerializeField]
    private bool grounded;

    [SerializeField]
    private TrackBuildType trackBuildType;

    private readonly List<BridgeLink> links = new List<BridgeLink>();

    /// <summary>
    /// The position the joint was built at, which is saved; the current position is where the
    /// simulation moved it.
    /// </summary>
    private Vector2 originalPosition;
    private Vector2 currentPosition;
    private Vector2 velocity;

    public bool Grounded
    {
        get { return grounded; }
    }

    public TrackBuildType TrackBuildType
    {
        get { return trackBuildType; }
    }

    /// <summary>
    /// The position comes from where the joint stands, so the anchors of a scene need no more.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        bridgeController = SingletonInitializationBehaviour<BridgeController>.instance;
        originalPosition = currentPosition = BridgeController.CoordPlane(transform.position);
        velocity = Vector2.zero;
        links.Clear();
    }

    internal void SetBridgeController(BridgeController controller)
    {
        bridgeController = controller;
    }

    public void AttachLink(BridgeLink link, int index)
    {
        if (!links.Contains(link))
        {
            links.Add(link);
        }
    }

    public void DetachLink(BridgeLink link)
    {
        links.Remove(link);
    }

    /// <summary>
    /// A copy: JointMover keeps it while it removes and rebuilds the joint's links.
    /// </summary>
    public List<BridgeLink> GetLinks()
    {
        return new List<BridgeLink>(links);
    }

    public Vector2 GetOriginalPos()
    {
        return originalPosition;
    }

    public void SetOriginalPosition(Vector2 position)
    {
        originalPosition = currentPosition = position;
        transform.position = BridgeController.CoordWorld(position);
    }

    public Vector2 GetCurrentPos()
    {
        return currentPosition;
    }

    public Vector2 GetVelocity()
    {
        return velocity;
    }

    public void AddForce_world(Vector3 force)
    {
        throw new NotImplementedException("The simulation is not there yet");
    }

    public bool IsValid()
    {
        return bridgeController != null;
    }

    public bool isFreeHangingTrackJoint()
    {
        throw new NotImplementedException("The simulation is not there yet");
    }
}
