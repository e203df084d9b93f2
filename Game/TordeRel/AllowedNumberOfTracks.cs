/*
 * Enumerates the permitted track counts zero, one and two, valued 0 to 2.
 */
namespace TordeRel
{
    public enum AllowedNumberOfTracks
    {
        Zero,
        One,
        Two
    }
}
