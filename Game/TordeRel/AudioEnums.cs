/// <summary>
/// Audio enums, each numbered from zero: channel types at global scope, then sub-item pick modes
/// and sub-item kinds inside TordeRel.
/// </summary>
public enum AudioChannelType
{
    Default = 0,
    Music,
    Ambience
}

namespace TordeRel
{
    public enum AudioPickSubItemMode
    {
        Disabled = 0,
        Random,
        RandomNotSameTwice,
        Sequence,
        SequenceWithRandomStart,
        AllSimultaneously,
        TwoSimultaneously,
        StartLoopSequenceWithFirst,
        RandomNotSameTwiceOddsEvens
    }

    public enum AudioSubItemType
    {
        Clip = 0,
        Item
    }
}
