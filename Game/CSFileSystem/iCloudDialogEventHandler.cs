using System.Collections;
using UnityEngine;

namespace CSFileSystem
{
    /// <summary>
    /// Told by the iCloudFileSystemHandler when its dialog shows and what the user decided.
    /// </summary>
    public abstract class iCloudDialogEventHandler : MonoBehaviour
    {
        public virtual void OnDialogShown()
        {
        }

        /// <summary>
        /// Runs as part of the routine that applies the decision; isAfterInitialization says
        /// whether the game had finished its start.
        /// </summary>
        public virtual IEnumerable OnDecisionApplied(iCloudFileSystemHandler.DialogInfo.Decision decision, bool isAfterInitialization)
        {
            yield break;
        }
    }
}
