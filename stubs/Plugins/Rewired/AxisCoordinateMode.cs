// Stand-in for Rewired's AxisCoordinateMode: an absolute axis is held (a trigger), a relative one
// gives deltas (a scroll wheel).
namespace Rewired
{
    public enum AxisCoordinateMode
    {
        Absolute,
        Relative,
    }
}
