// Part of the Unity engine stand-in: Resources (files shipped beside the program), TextAsset, WWW, UnityException.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; m_Name = name; }
        public string text { get { return Decode(m_Bytes); } }
        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
        public override string ToString() { return text; }
        internal static string Decode(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }

    public static class Resources
    {
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, file + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f => !f.EndsWith(".meta"));
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = path == null ? null : FindFile(path);
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file), name);
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
            {
                // The file's contents are never read, so the new object keeps its default field
                // values. Unity would restore the data saved in the asset.
                ScriptableObject so = ScriptableObject.CreateInstance(systemTypeInstance);
                so.name = name;
                return so;
            }
            // Any other asset type, such as a prefab or a texture, gives null here, while Unity
            // loads it.
            return null;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes;
        public WWW(string url)
        {
            try
            {
                // Web addresses always fail here with this error and never fetch anything, unlike
                // Unity.
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Cannot connect to destination host");
                string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) { error = e.Message; m_Bytes = new byte[0]; }
        }
        public string error { get; }
        public string text { get { return TextAsset.Decode(m_Bytes); } }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
    }
}
