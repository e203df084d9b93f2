// Stand-in for Rewired's InputActionEventData, the argument of an input event delegate.
namespace Rewired
{
    public struct InputActionEventData
    {
    }
}
