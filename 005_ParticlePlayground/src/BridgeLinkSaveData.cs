using UnityEngine;

/// <summary>
/// A link as it is saved: its material, its two joint positions and whether it is a track.
/// </summary>
public class BridgeLinkSaveData
{
    public BridgeLinkType linkType;
    public Vector2 posFrom;
    public Vector2 posTo;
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
