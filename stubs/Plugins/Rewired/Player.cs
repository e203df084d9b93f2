// Stand-in for Rewired's Player: keeps the input event delegates added to it; with no controller
// attached every axis reads 0 and no input event is ever raised.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public class Player
    {
        private struct InputEventDelegate
        {
            public Action<InputActionEventData> callback;
            public UpdateLoopType updateLoop;
            public InputActionEventType eventType;
            public int actionId;
        }

        private readonly List<InputEventDelegate> inputEventDelegates = new List<InputEventDelegate>();

        public float GetAxis(string actionName)
        {
            return 0f;
        }

        public AxisCoordinateMode GetAxisCoordinateMode(string actionName)
        {
            return AxisCoordinateMode.Absolute;
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            inputEventDelegates.Add(new InputEventDelegate { callback = callback, updateLoop = updateLoop, eventType = eventType, actionId = actionId });
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId)
        {
            inputEventDelegates.RemoveAll(d => d.callback == callback && d.updateLoop == updateLoop && d.eventType == eventType && d.actionId == actionId);
        }
    }
}
