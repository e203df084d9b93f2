// Part of the Unity engine stand-in: LayerMask (built-in layer names only).
namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly string[] s_BuiltinNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI"
        };

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>
        /// Knows only the built-in names, so a project-defined layer gives -1 here, unlike Unity,
        /// which finds it.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < s_BuiltinNames.Length; i++)
                if (s_BuiltinNames[i] == layerName) return i;
            return -1;
        }

        public override string ToString() { return m_Mask.ToString(); }
    }
}
