// Part of the Unity engine stand-in: rendering and animation types that only hold values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        // Reading material(s) gives this renderer its own copies, as Unity does.
        readonly HashSet<Material> m_Own = new HashSet<Material>(ReferenceEqualityComparer.Instance);
        public Material material { get { Own(0); return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; } }
        public Material[] materials { get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return sharedMaterials; } set { sharedMaterials = value; } }
        void Own(int i)
        {
            if (i >= m_Materials.Length || m_Materials[i] == null || m_Own.Contains(m_Materials[i])) return;
            m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            m_Own.Add(m_Materials[i]);
        }
        public int lightmapIndex { get; set; } = -1;
    }
    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        /// <summary>
        /// Unity's getter hands out a per-object copy of a shared mesh. This one returns the stored
        /// mesh itself, and creates an empty mesh only when none is set.
        /// </summary>
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        internal override Object CloneSelf()
        {
            var m = (Mesh)MemberwiseClone();
            m.vertices = (Vector3[])vertices.Clone(); m.colors = (Color[])colors.Clone(); m.triangles = (int[])triangles.Clone(); m.uv = (Vector2[])uv.Clone();
            return m;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; m_Name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue; m_Name = source.m_Name;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
            m_Keywords.UnionWith(source.m_Keywords);
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string name, T def) { return m_Props.TryGetValue(name, out object v) && v is T t ? t : def; }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST.scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
        internal override Object CloneSelf() { return new Material(this); }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly HashSet<string> s_Keywords = new HashSet<string>();
        Shader() { }
        /// <summary>
        /// Unity returns null for a shader it cannot find. Here any name gives a shader, and asking
        /// twice for the same name gives the same instance.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                if (!s_Shaders.TryGetValue(name, out Shader s)) s_Shaders[name] = s = new Shader { m_Name = name };
                return s;
            }
        }
        public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
    }

    public class Texture : Object { }
    public sealed class Texture2D : Texture { }
    public sealed class Sprite : Object { }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class Motion : Object { }
    public sealed class AnimationClip : Motion { }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        public AnimationClip clip { get; set; }
        /// <summary>
        /// Nothing is played or sampled. The return value only reports whether a default clip is
        /// set, while Unity actually starts playback.
        /// </summary>
        public bool Play() { return clip != null; }
        public void Stop() { }
        public void AddClip(AnimationClip clip, string newName) { m_Clips[newName] = clip; }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// This always returns false, while Unity returns true as long as the system is emitting or
        /// still has live particles.
        /// </summary>
        public bool IsAlive() { return false; }
    }

    public sealed class QualitySettings : Object
    {
        // The project's quality levels, Unity's six of its time; a desktop player starts at the best.
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        internal const int DefaultLevel = 5;
        internal static int s_Level = DefaultLevel;
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// applyExpensiveChanges is ignored and only the stored level changes. For example,
        /// SetQualityLevel(9) stores 5.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static int maxQueuedFrames { get; set; } = 2;
    }

    public sealed class RenderSettings : Object
    {
        public static bool fog { get; set; }
    }

    public sealed class StaticBatchingUtility
    {
        /// <summary>
        /// The body is empty, so no meshes are combined, unlike Unity.
        /// </summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// The body is empty and nothing is drawn, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0 }
}
