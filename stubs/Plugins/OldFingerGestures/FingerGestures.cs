// Stand-in for FingerGestures' global finger and two-finger events. Nothing recognises gestures
// here, so the events are never raised by themselves.
using System;
using UnityEngine;

namespace OldFingerGestures
{
    public static class FingerGestures
    {
        public static event Action<int, Vector2, float> OnFingerUp;
        public static event Action<Vector2, Vector2, float> OnPinchMove;
        public static event Action<Vector2, Vector2> OnTwoFingerDragMove;
    }
}
