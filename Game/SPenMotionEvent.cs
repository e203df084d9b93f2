/*
 * Parses a semicolon-separated text record into a pen motion event holding type, pointer id,
 * action, coordinates and pressure.
 */
using UnityEngine;
using System;

public class SPenMotionEvent
{
    public SPenMotionEventType Type { get; set; }

    public int PointerId { get; set; }

    public SPenMotionEventAction Action { get; set; }

    public float X { get; set; }

    public float Y { get; set; }

    public float Pressure { get; set; }

    /// <summary>
    /// Returns null for null or empty input, or for fewer than six fields, and ignores any extra
    /// fields. A malformed field throws from the parse calls instead of returning null. The type
    /// name is matched ignoring case, the action is cast from its integer without a range check,
    /// and float.Parse follows the current culture's decimal separator.
    /// </summary>
    public static SPenMotionEvent Create(string rawData)
    {
        if (string.IsNullOrEmpty(rawData))
            return null;

        var values = rawData.Split(';');
        if (values.Length < 6)
            return null;

        return new SPenMotionEvent
        {
            Type = (SPenMotionEventType)Enum.Parse(typeof(SPenMotionEventType), values[0], true),
            PointerId = Int32.Parse(values[1]),
            Action = (SPenMotionEventAction)Int32.Parse(values[2]),
            X = float.Parse(values[3]),
            Y = float.Parse(values[4]),
            Pressure = float.Parse(values[5])
        };
    }
}
