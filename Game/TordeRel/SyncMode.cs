namespace TordeRel
{
    /// <summary>
    /// How a synchronization is started.
    /// </summary>
    public enum SyncMode
    {
        AfterFirstSync
    }
}
