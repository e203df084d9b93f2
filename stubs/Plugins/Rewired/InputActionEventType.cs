// Stand-in for Rewired's InputActionEventType: when an input event delegate is called.
namespace Rewired
{
    public enum InputActionEventType
    {
        ButtonJustPressed,
        ButtonJustReleased,
        AxisActive,
    }
}
