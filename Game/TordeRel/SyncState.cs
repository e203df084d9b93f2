/*
 * The progress of a sync: not begun, running, or done.
 */
namespace TordeRel
{
    public enum SyncState
    {
        NotStarted,
        Running,
        Finished
    }
}
