// Stand-in for Rewired's Player: keeps the input event delegates added to it. No controller is
// attached: every axis reads 0 and no event is raised, unless an action is fed as a controller
// would (Feed), or the mouse moves (InputManager).
using System;
using System.Collections.Generic;

namespace Rewired
{
    public class Player
    {
        private class InputEventDelegate
        {
            public Action<InputActionEventData> callback;
            public UpdateLoopType updateLoop;
            public InputActionEventType? eventType;
            public string actionName;
        }

        private readonly List<InputEventDelegate> inputEventDelegates = new List<InputEventDelegate>();
        private readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public ControllerHelper controllers { get; } = new ControllerHelper();

        public float GetAxis(string actionName)
        {
            float value;
            return axes.TryGetValue(actionName, out value) ? value : 0f;
        }

        public AxisCoordinateMode GetAxisCoordinateMode(string actionName)
        {
            // Always Absolute in this stub, whatever drives the action; Rewired reports the
            // coordinate mode of the input source driving the axis.
            return AxisCoordinateMode.Absolute;
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop)
        {
            inputEventDelegates.Add(new InputEventDelegate { callback = callback, updateLoop = updateLoop });
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType)
        {
            inputEventDelegates.Add(new InputEventDelegate { callback = callback, updateLoop = updateLoop, eventType = eventType });
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            inputEventDelegates.Add(new InputEventDelegate { callback = callback, updateLoop = updateLoop, eventType = eventType, actionName = actionName });
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            AddInputEventDelegate(callback, updateLoop, eventType, ReInput.mapping.GetAction(actionId).name);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            inputEventDelegates.RemoveAll(d => d.callback == callback);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, string actionName)
        {
            inputEventDelegates.RemoveAll(d => d.callback == callback && d.updateLoop == updateLoop && d.actionName == actionName);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            inputEventDelegates.RemoveAll(d => d.callback == callback && d.updateLoop == updateLoop && d.eventType == eventType && d.actionName == actionName);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            RemoveInputEventDelegate(callback, updateLoop, eventType, ReInput.mapping.GetAction(actionId).name);
        }

        /// <summary>
        /// The action as a gamepad gives it: a button is pressed and released; an axis is held at
        /// the value, and is active while it is not 0.
        /// </summary>
        public void Feed(string actionName, float? axisValue = null)
        {
            if (axisValue.HasValue)
            {
                axes[actionName] = axisValue.Value;
                if (axisValue.Value != 0) Raise(actionName, InputActionEventType.AxisActive, axisValue.Value, ControllerType.Joystick);
                return;
            }
            Raise(actionName, InputActionEventType.ButtonJustPressed, 1, ControllerType.Joystick);
            Raise(actionName, InputActionEventType.ButtonJustReleased, 0, ControllerType.Joystick);
        }

        internal void Raise(string actionName, InputActionEventType eventType, float axis, ControllerType source)
        {
            var data = new InputActionEventData { actionName = actionName, axis = axis, source = source };
            // An object that was destroyed gets no input.
            inputEventDelegates.RemoveAll(d => d.callback.Target is UnityEngine.Object target && target == null);
            foreach (var d in inputEventDelegates.ToArray())
            {
                if ((d.actionName == null || d.actionName == actionName) && (d.eventType == null || d.eventType == eventType) && inputEventDelegates.Contains(d))
                {
                    d.callback(data);
                }
            }
        }

        public class ControllerHelper
        {
            public MapHelper maps { get; } = new MapHelper();

            // No gamepad is attached.
            public IList<Controller> Joysticks { get; } = new List<Controller>();

            public Controller GetLastActiveController(ControllerType type)
            {
                // Always null in this stub, even after Feed; Rewired returns the controller of
                // that type that was last active.
                return null;
            }

            public class MapHelper
            {
                private readonly HashSet<string> enabledCategories = new HashSet<string>();

                public void SetAllMapsEnabled(bool enabled)
                {
                    // Enabling does nothing in this stub, and only disabling clears the
                    // categories, whereas Rewired enables every map when passed true.
                    if (!enabled) enabledCategories.Clear();
                }

                public void SetMapsEnabled(bool enabled, string categoryName)
                {
                    if (enabled) enabledCategories.Add(categoryName);
                    else enabledCategories.Remove(categoryName);
                }

                public IEnumerable<ControllerMap> GetMaps(ControllerType type, int controllerId)
                {
                    // Always empty in this stub; Rewired returns the maps loaded for that
                    // controller.
                    return new ControllerMap[0];
                }
            }
        }
    }
}
