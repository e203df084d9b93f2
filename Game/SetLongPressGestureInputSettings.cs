/*
 * Copies the pixel move tolerance and the mouse-or-touch long-press duration from the
 * InputSettings in the scene into the long-press recognizer, once, in Awake.
 */
using UnityEngine;

public class SetLongPressGestureInputSettings : MonoBehaviour
{
    void Awake()
    {
        InputSettings inputSettings = FindObjectOfType<InputSettings>();
        OldFingerGestures.LongPressGestureRecognizer longPressGestureRecognizer = GetComponent<OldFingerGestures.LongPressGestureRecognizer>();

        longPressGestureRecognizer.MoveTolerance = inputSettings.moveTolerance;
        longPressGestureRecognizer.Duration = inputSettings.longPressDuration;
    }
}
