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

    /// <summary>
    /// While the simulation runs, a free joint is where its rigid body is.
    /// </summary>
    public Vector2 GetCurrentPos()
    {
        return _rigidbody != null ? BridgeController.CoordPlane(_rigidbody.position) : currentPosition;
    }

    public Vector2 GetVelocity()
    {
        return _rigidbody != null ? BridgeController.CoordPlane(_rigidbody.velocity) : velocity;
    }

    /// <summary>
    /// Half the mass of each of its links.
    /// </summary>
    public override float GetMass()
    {
        float mass = 0;
        foreach (var link in links)
        {
            mass += link.GetMass() * 0.5f;
        }
        return mass;
    }

    public void AddForce_world(Vector3 force)
    {
        if (_rigidbody != null)
        {
            _rigidbody.AddForce(force);
        }
    }

    /// <summary>
    /// A free joint carries its weight and the forces of its links.
    /// </summary>
    internal void PhysicsUpdate()
    {
        if (_rigidbody == null) return;
        Vector2 force = bridgeController.GetGravityAcceleration() * _rigidbody.mass;
        foreach (var link in links)
        {
            force += link.GetForce(this);
        }
        AddForce_world(BridgeController.CoordWorld(force));
        BridgeController.LimitVelocity(_rigidbody);
    }

    public bool IsValid()
    {
        return bridgeController != null;
    }

    /// <summary>
    /// A free joint that only tracks hold.
    /// </summary>
    public bool isFreeHangingTrackJoint()
    {
        return !grounded && links.Count > 0 && links.TrueForAll(l => l.IsTrack);
    }
}
