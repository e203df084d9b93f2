// Stand-in for FingerGestures' long-press recognizer component: a finger held for Duration seconds
// without moving beyond MoveTolerance is a long press, raised once.
using System;
using UnityEngine;

namespace OldFingerGestures
{
    public class LongPressGestureRecognizer : GestureRecognizer
    {
        public event Action<LongPressGestureRecognizer> OnLongPress;

        public float Duration { get; set; }

        bool pending;

        internal override void UpdateFinger(bool began, bool held, Vector2 position, float heldTime)
        {
            if (began)
            {
                StartPosition = position;
                pending = true;
            }
            if (!held || IsBeyondTolerance(position)) pending = false;
            if (!pending || heldTime < Duration) return;

            pending = false;
            if (OnLongPress != null) OnLongPress(this);
        }
    }
}
