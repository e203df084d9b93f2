// Stand-in for Rewired's InputActionEventData, the argument of an input event delegate: the
// action, its axis value and the controller it came from.
using System.Collections.Generic;

namespace Rewired
{
    public struct InputActionEventData
    {
        internal float axis;
        internal ControllerType source;

        public string actionName { get; internal set; }

        public float GetAxis()
        {
            return axis;
        }

        public IList<InputActionSourceData> GetCurrentInputSources()
        {
            return new[] { new InputActionSourceData { controllerType = source } };
        }
    }

    public struct InputActionSourceData
    {
        public ControllerType controllerType;
    }

    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }
}
