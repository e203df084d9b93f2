/*
 * Enumerates track build choices None, Left, Right and Continue, valued zero to three.
 */
namespace TordeRel
{
    public enum TrackBuildType
    {
        None,
        Left,
        Right,
        Continue
    }
}
