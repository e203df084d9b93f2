using UnityEngine;

namespace TordeRel.Math
{
    public static class NumberHelper
    {
        // Inclusive at both ends.
        public static bool IsInsideRange(int value, int min, int max)
        {
            return value >= min && value <= max;
        }

        // The multiple of interval nearest to value, e.g. Round(1.3f, 0.5f) == 1.5f.
        public static float Round(float value, float interval)
        {
            return Mathf.Round(value / interval) * interval;
        }

        // The greatest multiple of interval not above value.
        public static float Floor(float value, float interval)
        {
            return Mathf.Floor(value / interval) * interval;
        }

        // The smallest multiple of interval not below value.
        public static float Ceil(float value, float interval)
        {
            return Mathf.Ceil(value / interval) * interval;
        }
    }
}
