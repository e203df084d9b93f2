using System.IO;

namespace TordeRel.WrappedSystemIO
{
    /// <summary>
    /// System.IO's file writing, making the folders of the path.
    /// </summary>
    public static class File
    {
        public static void WriteAllBytes(string path, byte[] bytes)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            System.IO.File.WriteAllBytes(path, bytes);
        }
    }
}
