using ProtoBuf;
using UnityEngine;

/// <summary>
/// A link as it is saved: its material, its two joint positions and whether it is a track.
/// </summary>
[ProtoContract]
public class BridgeLinkSaveData
{
    [ProtoMember(1)]
    public BridgeLinkType linkType;
    [ProtoMember(2)]
    public Vector2 posFrom;
    [ProtoMember(3)]
    public Vector2 posTo;
    [ProtoMember(4)]
    public BuildTrackMode isTrack;

    public BridgeLinkSaveData()
    {
    }

    public BridgeLinkSaveData(BridgeLinkType linkType, Vector2 posFrom, Vector2 posTo, BuildTrackMode isTrack)
    {
        this.linkType = linkType;
        this.posFrom = posFrom;
        this.posTo = posTo;
        this.isTrack = isTrack;
    }
}
