// Stand-in for FingerGestures' gesture recognizer component: recognises nothing.
using UnityEngine;

namespace OldFingerGestures
{
    public abstract class GestureRecognizer : MonoBehaviour
    {
        public Vector2 StartPosition { get; protected set; }
    }
}
