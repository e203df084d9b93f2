namespace TordeRel
{
    /// <summary>
    /// A behaviour with a synchronization that others start and wait for until it is finished.
    /// The base synchronization finishes at once; subclasses finish it when their work ends.
    /// </summary>
    public class SyncInitializationBehaviour : InitializationBehaviour
    {
        public SyncState SyncState { get; protected set; }

        public void StartSyncronization(SyncMode mode, InitializationBehaviour initiator)
        {
            SyncState = SyncState.Running;
            OnSyncronizationStarted();
        }

        public void InterruptAndResetSyncronization()
        {
            OnSyncronizationInterrupted();
            SyncState = SyncState.NotStarted;
        }

        protected virtual void OnSyncronizationStarted()
        {
            SyncState = SyncState.Finished;
        }

        protected virtual void OnSyncronizationInterrupted()
        {
        }
    }
}
