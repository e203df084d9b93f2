/*
 * Copies the pixel move tolerance from the InputSettings in the scene into the drag recognizer,
 * once, in Awake.
 */
using UnityEngine;

public class SetDragGestureInputSettings : MonoBehaviour
{
    void Awake()
    {
        InputSettings inputSettings = FindObjectOfType<InputSettings>();
        OldFingerGestures.DragGestureRecognizer dragGestureRecognizer = GetComponent<OldFingerGestures.DragGestureRecognizer>();

        dragGestureRecognizer.MoveTolerance = inputSettings.moveTolerance;
    }
}
