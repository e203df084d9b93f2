using System;
using System.IO;
using UnityEngine;

namespace CSFileSystem
{
    /// <summary>
    /// The game's files, at paths relative to the player's data folder. Reading reports its result
    /// to a callback, as a cloud-backed store would; here every file is local.
    /// </summary>
    public static class FileSystem
    {
        private static string FullPath(string path)
        {
            return Path.Combine(Application.persistentDataPath, path.TrimStart('/'));
        }

        /// <summary>
        /// Success when there is a file or a folder at the path.
        /// </summary>
        public static CSFileSystemActionResult ExistsSync(string path)
        {
            var fullPath = FullPath(path);
            return File.Exists(fullPath) || Directory.Exists(fullPath)
                ? CSFileSystemActionResult.Success
                : CSFileSystemActionResult.FileNotFoundError;
        }

        /// <summary>
        /// Deletes the file; a path that cannot be deleted throws.
        /// </summary>
        public static CSFileSystemActionResult Delete(string path)
        {
            File.Delete(FullPath(path));
            return CSFileSystemActionResult.Success;
        }

        /// <summary>
        /// Writes the file, making its folders; syncToCloud has no cloud to go to here.
        /// </summary>
        public static void WriteAllBytes(string path, byte[] bytes, Action<CSFileSystemActionResult> onWritten, bool syncToCloud)
        {
            var fullPath = FullPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllBytes(fullPath, bytes);
            if (onWritten != null)
            {
                onWritten(CSFileSystemActionResult.Success);
            }
        }

        public static void ReadAllBytes(string path, Action<byte[], CSFileSystemActionResult> onRead)
        {
            var fullPath = FullPath(path);
            if (!File.Exists(fullPath))
            {
                onRead(null, CSFileSystemActionResult.FileNotFoundError);
                return;
            }
            onRead(File.ReadAllBytes(fullPath), CSFileSystemActionResult.Success);
        }
    }
}
