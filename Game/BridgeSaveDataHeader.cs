using ProtoBuf;

/// <summary>
/// The header saved before a bridge: a mark that the file is a bridge, and the version of the
/// save's format.
/// </summary>
[ProtoContract]
public class BridgeSaveDataHeader
{
    public enum Version
    {
        Initial,
        MassiveModdingStrike
    }

    private const int ValidMark = 0x42524447;

    [ProtoMember(1)]
    private int mark;

    [ProtoMember(2)]
    public Version SaveDataVersion { get; set; }

    public bool IsValid
    {
        get { return mark == ValidMark; }
    }

    /// <summary>
    /// Marks the header valid and of the current version.
    /// </summary>
    public void SetValid()
    {
        mark = ValidMark;
        SaveDataVersion = Version.MassiveModdingStrike;
    }
}
