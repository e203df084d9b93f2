/*
 * Draws editor-only debug shapes (crosses, polylines, circles and box outlines) as Debug.DrawLine
 * segments. Every method is marked Conditional("UNITY_EDITOR"), so where that symbol is not
 * defined, calls to them are removed and their argument expressions are not evaluated. Both circle
 * overloads compute their rim points and pass them to DrawLines, which joins each point to the
 * next. DrawBounds draws its own pairs directly.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TordeRel
{
    public static class DebugHelper
    {
        /// <summary>
        /// Draws two lines through position along the (1,1) and (1,-1) diagonals. Each diagonal
        /// vector is √2 times halfLineLength, so each line spans lineLength·√2 end to end, about
        /// 2.83 for lineLength 2.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawX(Vector3 position, Vector3 up, float lineLength, Color color, float duration = 0, bool depthTest = true)
        {
            var halfLineLength = lineLength / 2;

            // FromToRotation turns forward onto up, so the local XY plane of the cross ends up
            // perpendicular to up.
            var rotation = Quaternion.FromToRotation(Vector3.forward, up);

            var halfLength = rotation * new Vector3(1, 1, 0) * halfLineLength;
            var halfLength2 = rotation * new Vector3(1, -1, 0) * halfLineLength;

            Debug.DrawLine(position - halfLength, position + halfLength, color, duration, depthTest);
            Debug.DrawLine(position - halfLength2, position + halfLength2, color, duration, depthTest);
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawLines(Color color, float duration, params Vector3[] positions)
        {
            // Draws positions.Length - 1 segments, so fewer than two points draw nothing.
            for (int i = 0; i < positions.Length - 1; i++)
            {
                Debug.DrawLine(positions[i], positions[i + 1], color, duration);
            }
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawCircle(Color color, float duration, Vector3 center, Vector3 localXAxis, Vector3 localYAxis, float radius, int segments)
        {
            // With 4 segments, deltaAngle is 90, giving points at 0, 90, 180, 270 and 360 degrees.
            var deltaAngle = 360f / segments;
            // Holds segments+1 points, so the last repeats the first at 360° and closes the loop.
            var positions = new Vector3[segments + 1];
            for (int i = 0; i < segments + 1; i++)
            {
                var angle = i * deltaAngle;
                // The axes are used as given and not normalized. Perpendicular unit axes give a
                // circle, while other axes stretch it into an ellipse.
                var pos = center + localXAxis * Mathf.Cos(angle * Mathf.Deg2Rad) * radius + localYAxis * Mathf.Sin(angle * Mathf.Deg2Rad) * radius;
                positions[i] = pos;
            }
            DrawLines(color, duration, positions);
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawCircle(Color color, float duration, Vector3 center, Vector3 normal, float radius, int segments)
        {
            var deltaAngle = 360f / segments;
            var positions = new Vector3[segments + 1];
            var up = Vector3.right;

            // Swaps the helper axis when the normal points along +X or -X, because the cross
            // product would otherwise be zero.
            if (Mathf.Abs(Vector3.Dot(up, normal)) == 1)
                up = Vector3.up;

            // axis_1 is perpendicular to both the helper axis and normal, and is scaled to unit
            // length. axis_2 is perpendicular to normal and axis_1, and its length equals the
            // length of normal, so a unit normal gives a round circle in the plane facing normal.
            var axis_1 = Vector3.Cross(up, normal);
            axis_1.Normalize();

            var axis_2 = Vector3.Cross(normal, axis_1);

            for (int i = 0; i < segments + 1; i++)
            {
                var angle = i * deltaAngle;
                var pos = center + axis_1 * Mathf.Cos(angle * Mathf.Deg2Rad) * radius + axis_2 * Mathf.Sin(angle * Mathf.Deg2Rad) * radius;
                positions[i] = pos;
            }
            DrawLines(color, duration, positions);
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawBounds(Color color, float duration, Bounds bounds)
        {
            // 24 points, drawn in pairs as the box's 12 edges: three from each of the corners
            // min, (max.x, min.y, max.z), (max.x, max.y, min.z) and (min.x, max.y, max.z).
            var points = new Vector3[24];

            {
                // Reads min and max once into locals, because Bounds.min and Bounds.max are
                // computed from center and extents on each access.
                var minX = bounds.min.x;
                var minY = bounds.min.y;
                var minZ = bounds.min.z;
                var maxX = bounds.max.x;
                var maxY = bounds.max.y;
                var maxZ = bounds.max.z;
                points[0] = new Vector3(minX, minY, minZ);
                points[1] = new Vector3(maxX, minY, minZ);
                points[2] = new Vector3(minX, minY, minZ);
                points[3] = new Vector3(minX, maxY, minZ);
                points[4] = new Vector3(minX, minY, minZ);
                points[5] = new Vector3(minX, minY, maxZ);
                points[6] = new Vector3(maxX, minY, maxZ);
                points[7] = new Vector3(minX, minY, maxZ);
                points[8] = new Vector3(maxX, minY, maxZ);
                points[9] = new Vector3(maxX, minY, minZ);
                points[10] = new Vector3(maxX, minY, maxZ);
                points[11] = new Vector3(maxX, maxY, maxZ);
                points[12] = new Vector3(maxX, maxY, minZ);
                points[13] = new Vector3(minX, maxY, minZ);
                points[14] = new Vector3(maxX, maxY, minZ);
                points[15] = new Vector3(maxX, minY, minZ);
                points[16] = new Vector3(maxX, maxY, minZ);
                points[17] = new Vector3(maxX, maxY, maxZ);
                points[18] = new Vector3(minX, maxY, maxZ);
                points[19] = new Vector3(maxX, maxY, maxZ);
                points[20] = new Vector3(minX, maxY, maxZ);
                points[21] = new Vector3(minX, minY, maxZ);
                points[22] = new Vector3(minX, maxY, maxZ);
                points[23] = new Vector3(minX, maxY, minZ);
            }
            // Steps by two, so each pair (0,1), (2,3) and so on becomes one box edge.
            for (int i = 0; i < points.Length; i += 2)
                Debug.DrawLine(points[i], points[i + 1], color, duration);
        }
    }
}
