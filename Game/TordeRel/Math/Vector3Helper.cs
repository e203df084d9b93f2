/*
 * Extension methods that move vectors between 2D and 3D in the XY plane, so v.XY().XYZ() sets z to
 * 0.
 */
using UnityEngine;

namespace TordeRel.Math
{
    public static class Vector3Helper
    {
        // z = 0.
        public static Vector3 XYZ(this Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        // Drops z.
        public static Vector2 XY(this Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }
}
