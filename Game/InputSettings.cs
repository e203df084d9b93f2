/*
 * Holds input thresholds tuned in the inspector and turns them into values for the gesture
 * recognizers. A move tolerance given in centimeters becomes pixels through the screen's dots per
 * centimeter, with a pixel minimum as the floor. A long-press duration is picked depending on
 * mouse or touch input. SetDragGestureInputSettings and SetLongPressGestureInputSettings read
 * these properties once, in their Awake.
 */
using UnityEngine;
using TordeRel;

public class InputSettings : InitializationBehaviour
{
    //
    // Shared Settings for Building and Joint Movement
    //

    [Header("Shared Settings for Building and Joint Movement")]

    [Tooltip("The move tolerance for\n * dragging to build and \n * long presses for joint movement.")]
    [SerializeField]
    MoveTolerance _moveTolerance;

    [System.Serializable]
    public class MoveTolerance
    {
        [Tooltip("The requested move tolerance in centimeters. This is being converted into move tolerance in pixels internally based on the device's DPI. If the resulting tolerance in pixels is too small it will be clamped to minimumInPixels.")]
        public float inCentimeters = 0.14f;

        [Tooltip("The move tolerance in pixels is being calculated from the inCentimeters value and the DPI of the device. If the resulting tolerance in pixels is too small it will be clamped to this value.")]
        public float minimumInPixels = 10.0f;
    }

    public float moveTolerance
    {
        get
        {
            float pixelsPerCentimeter = ScreenDimension.GetDotsPerCentimeter();
            // For example, 0.14 cm at 50 dots per centimeter gives 7 px, which is raised to the 10
            // px minimum; at 150 dots per centimeter it gives 21 px, which is kept.
            float tolerance = _moveTolerance.inCentimeters * pixelsPerCentimeter;
            if (tolerance < _moveTolerance.minimumInPixels)
            {
                tolerance = _moveTolerance.minimumInPixels;
            }
            return tolerance;
        }
    }

    //
    // Joint Movement
    //

    [Header("Joint Movement")]

    [SerializeField]
    LongPressDuration _longPressDuration;

    [System.Serializable]
    public class LongPressDuration
    {
        /// <summary>
        /// These values become the long-press recognizer's Duration through
        /// SetLongPressGestureInputSettings.
        /// </summary>
        public float touch = 0.4f;
        public float mouse = 0.25f;
    }

    public float longPressDuration
    {
        get
        {
            // The mouse duration is used whenever it is positive, except on a touch device. The
            // touch value applies there, or when mouse is zero or less.
            if (_longPressDuration.mouse > 0 && !Input.touchSupported)
            {
                return _longPressDuration.mouse;
            }
            else
            {
                return _longPressDuration.touch;
            }
        }
    }
}
