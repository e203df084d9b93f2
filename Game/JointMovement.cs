using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A joint being moved: where it was with its links, and the links it has now.
/// </summary>
public class JointMovement
{
    public class Link
    {
        public bool isTrack;
        public BridgeLinkType bridgeLinkType;
        public Vector2 from;
        public Vector2 to;

        public Link(bool isTrack, BridgeLinkType bridgeLinkType, Vector2 from, Vector2 to)
        {
            this.isTrack = isTrack;
            this.bridgeLinkType = bridgeLinkType;
            this.from = from;
            this.to = to;
        }
    }

    public Vector2 originalPosition;
    public List<Link> originalLinks;
    public BridgeJoint selectedJoint;
    public List<BridgeLink> links;
    public bool isMoving;
    public bool isValid;
}
