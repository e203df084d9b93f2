// Stand-in for FingerGestures' long-press recognizer component: recognises no long press by itself.
using System;

namespace OldFingerGestures
{
    public class LongPressGestureRecognizer : GestureRecognizer
    {
        public event Action<LongPressGestureRecognizer> OnLongPress;
    }
}
