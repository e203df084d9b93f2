// Stand-in for Rewired's UpdateLoopType: the frame loop an input event delegate runs in.
namespace Rewired
{
    public enum UpdateLoopType
    {
        Update,
    }
}
