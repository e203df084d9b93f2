// Stand-in for FingerGestures' global finger and two-finger events. A mouse has one pointer: its
// left button is finger 0, followed each frame by the enabled recognizers, and OnFingerUp is raised
// when it is released. Pinch and two-finger drag need two fingers, so they are never raised.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OldFingerGestures
{
    public static class FingerGestures
    {
        public static event Action<int, Vector2, float> OnFingerUp;
        public static event Action<Vector2, Vector2, float> OnPinchMove;
        public static event Action<Vector2, Vector2> OnTwoFingerDragMove;

        internal static readonly List<GestureRecognizer> s_Recognizers = new List<GestureRecognizer>();
        internal static bool s_Down;
        static float s_DownTime;

        // Run once a frame by the first enabled recognizer.
        internal static void Update()
        {
            bool began = Input.GetMouseButtonDown(0);
            if (began)
            {
                s_Down = true;
                s_DownTime = Time.time;
            }
            if (!s_Down) return;

            Vector2 position = Input.mousePosition;
            bool held = Input.GetMouseButton(0);
            float heldTime = Time.time - s_DownTime;
            foreach (GestureRecognizer recognizer in s_Recognizers.ToArray())
                recognizer.UpdateFinger(began, held, position, heldTime);

            if (held) return;
            s_Down = false;
            if (OnFingerUp != null) OnFingerUp(0, position, heldTime);
        }
    }
}
