/*
 * Outcome codes for file system actions: success or missing file.
 */
namespace CSFileSystem
{
    public enum CSFileSystemActionResult
    {
        Success,
        FileNotFoundError
    }
}
