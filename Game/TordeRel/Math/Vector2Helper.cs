using UnityEngine;

namespace TordeRel.Math
{
    public static class Vector2Helper
    {
        // The distance from point to the nearest point of the segment from start to end.
        public static float DistanceFromLineSegment(Vector2 start, Vector2 end, Vector2 point)
        {
            Vector2 segment = end - start;
            float lengthSquared = segment.sqrMagnitude;
            if (lengthSquared == 0f)
            {
                return Vector2.Distance(point, start);
            }
            float t = Mathf.Clamp01(Vector2.Dot(point - start, segment) / lengthSquared);
            return Vector2.Distance(point, start + segment * t);
        }

        // Equal within Mathf.Approximately in both components.
        public static bool Approximates(this Vector2 a, Vector2 b)
        {
            return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
        }
    }
}
