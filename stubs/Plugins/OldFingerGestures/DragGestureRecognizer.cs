// Stand-in for FingerGestures' drag recognizer component: once the held finger has moved beyond
// MoveTolerance, each frame it moves is a drag move.
using System;
using UnityEngine;

namespace OldFingerGestures
{
    public class DragGestureRecognizer : GestureRecognizer
    {
        public event Action<DragGestureRecognizer> OnDragMove;

        public Vector2 Position { get; protected set; }

        bool dragging;

        internal override void UpdateFinger(bool began, bool held, Vector2 position, float heldTime)
        {
            if (began)
            {
                StartPosition = Position = position;
                dragging = false;
            }
            bool moved = position != Position;
            Position = position;
            if (!held)
            {
                dragging = false;
                return;
            }
            if (!dragging) dragging = IsBeyondTolerance(position);
            if (dragging && moved && OnDragMove != null) OnDragMove(this);
        }
    }
}
