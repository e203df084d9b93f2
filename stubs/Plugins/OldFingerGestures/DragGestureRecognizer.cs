// Stand-in for FingerGestures' drag recognizer component: recognises no drag by itself.
using System;
using UnityEngine;

namespace OldFingerGestures
{
    public class DragGestureRecognizer : GestureRecognizer
    {
        public event Action<DragGestureRecognizer> OnDragMove;

        public Vector2 Position { get; protected set; }
    }
}
