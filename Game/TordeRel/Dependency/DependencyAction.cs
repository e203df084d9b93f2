using System;

namespace TordeRel.Dependency
{
    /// <summary>
    /// Work queued on the DependencySynchronizer. One instance is queued at most once at a time.
    /// </summary>
    public class DependencyAction
    {
        private readonly Action action;

        internal bool queued;

        public DependencyAction(Action action)
        {
            this.action = action;
        }

        internal void Invoke()
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
