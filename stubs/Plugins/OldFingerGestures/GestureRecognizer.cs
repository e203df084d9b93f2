// Stand-in for FingerGestures' gesture recognizer component: it follows the one finger of the
// mouse (see FingerGestures) while it is enabled.
using UnityEngine;

namespace OldFingerGestures
{
    public abstract class GestureRecognizer : MonoBehaviour
    {
        public Vector2 StartPosition { get; protected set; }

        // How far in pixels the finger may move from where it went down and still be held in place.
        public float MoveTolerance { get; set; }

        void OnEnable() { FingerGestures.s_Recognizers.Add(this); }

        void OnDisable()
        {
            FingerGestures.s_Recognizers.Remove(this);
            if (FingerGestures.s_Recognizers.Count == 0) FingerGestures.s_Down = false;
        }

        void Update()
        {
            if (FingerGestures.s_Recognizers[0] == this) FingerGestures.Update();
        }

        // Called each frame the finger is down, and on the frame it is released (held false).
        internal abstract void UpdateFinger(bool began, bool held, Vector2 position, float heldTime);

        protected bool IsBeyondTolerance(Vector2 position)
        {
            return (position - StartPosition).magnitude > MoveTolerance;
        }
    }
}
