// Part of the Unity engine stand-in: ray tests against box, sphere and capsule colliders; rigidbodies hold values only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Collide = 2 }
    public enum ForceMode { Force = 0, Impulse = 1 }
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public struct RaycastHit
    {
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// This stub always returns the collider's transform, whereas Unity returns the transform
        /// of the attached rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers { get; set; } = true;

        internal static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            var hits = new List<RaycastHit>();
            Collider.s_All.RemoveAll(c => c.m_Destroyed);
            foreach (Collider col in Collider.s_All.ToArray())
                if (col.enabled && (triggers || !col.isTrigger) && (layerMask & (1 << col.m_GameObject.layer)) != 0 && col.m_GameObject.activeInHierarchy
                    && col.Intersect(ray, radius, out RaycastHit h) && h.m_Distance <= maxDistance)
                    hits.Add(h);
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        { return Cast(ray, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray(); }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> s_All = new List<Collider>();
        internal override void OnAttached() { s_All.Add(this); }
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            if (Intersect(ray, 0f, out hitInfo) && hitInfo.m_Distance <= maxDistance) return true;
            hitInfo = default(RaycastHit);
            return false;
        }
        internal virtual bool Intersect(Ray ray, float inflate, out RaycastHit hit) { hit = default(RaycastHit); return false; }

        internal bool Hit(Ray ray, float t, Vector3 normal, out RaycastHit hit)
        {
            hit = new RaycastHit { m_Point = ray.origin + ray.direction * t, m_Normal = normal.normalized, m_Distance = t, m_Collider = this };
            return true;
        }
        internal static float SphereT(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - cc;
            if (cc <= 0f || disc < 0f) return -1f;
            return -b - Mathf.Sqrt(disc);
        }
        internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 h = size * 0.5f;
                var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
                return b;
            }
        }
        internal override bool Intersect(Ray ray, float inflate, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Matrix4x4 inv = transform.worldToLocalMatrix;
            Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction), s = transform.lossyScale;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                // Growing each half-extent by the radius sweeps a box rather than a sphere. Near
                // edges and corners, a sphere cast can therefore hit earlier here, or hit where
                // Unity's rounded sweep would miss.
                float h = Mathf.Abs(size[i]) * 0.5f + (s[i] != 0f ? inflate / Mathf.Abs(s[i]) : 0f);
                float lo = center[i] - h, hi = center[i] + h;
                if (Mathf.Abs(d[i]) < 1e-12f) { if (o[i] < lo || o[i] > hi) return false; continue; }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                float sg = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sg = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            Vector3 n = Vector3.zero; n[axis] = sign;
            return Hit(ray, tmin, transform.rotation * n, out hit);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        float WorldRadius { get { return Mathf.Abs(radius) * MaxAbs(transform.lossyScale); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius)); } }
        internal override bool Intersect(Ray ray, float inflate, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 c = transform.TransformPoint(center);
            float t = SphereT(ray.origin, ray.direction, c, WorldRadius + inflate);
            return t >= 0f && Hit(ray, t, ray.GetPoint(t) - c, out hit);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        void Segment(float inflate, out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale, axis = Vector3.zero;
            int d = Mathf.Clamp(direction, 0, 2);
            axis[d] = 1f;
            float rs = Mathf.Max(Mathf.Abs(s[(d + 1) % 3]), Mathf.Abs(s[(d + 2) % 3]));
            r = Mathf.Abs(radius) * rs;
            float half = Mathf.Max(0f, Mathf.Abs(height * s[d]) * 0.5f - r);
            Vector3 c = transform.TransformPoint(center), u = (transform.rotation * axis).normalized;
            a = c - u * half; b = c + u * half;
            r += inflate;
        }
        public override Bounds bounds
        {
            get
            {
                Vector3 a, b; float r;
                Segment(0f, out a, out b, out r);
                var bo = new Bounds(a, Vector3.one * 2f * r);
                bo.Encapsulate(new Bounds(b, Vector3.one * 2f * r));
                return bo;
            }
        }
        internal override bool Intersect(Ray ray, float inflate, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 a, b; float r;
            Segment(inflate, out a, out b, out r);
            Vector3 o = ray.origin, d = ray.direction, ab = b - a;
            float len = ab.magnitude;
            Vector3 u = len > 0f ? ab / len : Vector3.up;
            float proj = Mathf.Clamp(Vector3.Dot(o - a, u), 0f, len);
            if ((o - (a + u * proj)).sqrMagnitude <= r * r) return false;
            float best = float.PositiveInfinity; Vector3 normal = Vector3.zero;
            foreach (Vector3 c in new[] { a, b })
            {
                float t = SphereT(o, d, c, r);
                if (t >= 0f && t < best) { best = t; normal = o + d * t - c; }
            }
            if (len > 0f)
            {
                Vector3 w = o - a, dp = d - u * Vector3.Dot(d, u), wp = w - u * Vector3.Dot(w, u);
                float A = Vector3.Dot(dp, dp), B = 2f * Vector3.Dot(dp, wp), C = Vector3.Dot(wp, wp) - r * r;
                float disc = B * B - 4f * A * C;
                if (A > 1e-12f && disc >= 0f)
                {
                    float t = (-B - Mathf.Sqrt(disc)) / (2f * A);
                    float s = Vector3.Dot(w + d * t, u);
                    if (t >= 0f && s >= 0f && s <= len && t < best) { best = t; normal = o + d * t - (a + u * s); }
                }
            }
            return !float.IsPositiveInfinity(best) && Hit(ray, best, normal, out hit);
        }
    }

    /// <summary>
    /// MeshCollider keeps the base Intersect, so rays and sphere casts never hit it, and its bounds
    /// are a zero-size box at the transform position; Unity tests against the mesh itself.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        /// <summary>
        /// No simulation runs in this stub: velocity, drag, gravity and constraints are stored but
        /// never move the body, unlike a Unity rigidbody.
        /// </summary>
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        /// <summary>
        /// Setting this moves the transform at once, whereas Unity updates the transform only after
        /// the next physics step.
        /// </summary>
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        /// <summary>
        /// These bodies are empty, so the force and torque are ignored and velocity never changes,
        /// while Unity applies them during the physics step.
        /// </summary>
        public void AddForce(Vector3 force) { }
        public void AddTorque(Vector3 torque, ForceMode mode) { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Collision
    {
        internal Collider m_Collider;
        public Collider collider { get { return m_Collider; } }
    }
}
