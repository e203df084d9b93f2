using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// A saved bridge: its links.
/// </summary>
[ProtoContract]
public class BridgeSaveData
{
    [ProtoMember(1)]
    public List<BridgeLinkSaveData> Links = new List<BridgeLinkSaveData>();
}
