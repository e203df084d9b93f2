using System.Collections;
using TordeRel;
using UnityEngine;

namespace CSFileSystem
{
    /// <summary>
    /// The iCloud side of the file system: when the device's files and the cloud's differ, a dialog
    /// asks which to keep, and the iCloudDialogEventHandler found in the scenes is told when it
    /// shows and what was decided. A decision after the game's start reinitializes the game around
    /// it: the application's BeforeReinitialization, the handler, then AfterReinitialization.
    /// There is no iCloud here, so no dialog comes by itself and a decision changes no file.
    /// </summary>
    public static class iCloudFileSystemHandler
    {
        public class DialogInfo
        {
            public enum Decision
            {
                Keep,
                Delete
            }
        }

        public static void ShowDialog()
        {
            var handler = Object.FindObjectOfType<iCloudDialogEventHandler>();
            if (handler != null)
            {
                handler.OnDialogShown();
            }
        }

        /// <summary>
        /// The routine runs on the application, which outlives the loading screen, or, during the
        /// start, on the handler.
        /// </summary>
        public static void ApplyDecision(DialogInfo.Decision decision)
        {
            var handler = Object.FindObjectOfType<iCloudDialogEventHandler>();
            TordeRelApplication application = SingletonInitializationBehaviour<TordeRelApplication>.instance;
            if (application != null && application.IsInitialized())
            {
                application.StartCoroutine(Reinitialize(application, handler, decision));
            }
            else if (handler != null)
            {
                handler.StartCoroutine(handler.OnDecisionApplied(decision, false).GetEnumerator());
            }
        }

        private static IEnumerator Reinitialize(TordeRelApplication application, iCloudDialogEventHandler handler, DialogInfo.Decision decision)
        {
            // The steps are started by name as a MonoBehaviour's: InitializationBehaviour's
            // StartCoroutine(IEnumerable) would take the name for a routine.
            MonoBehaviour steps = application;
            yield return steps.StartCoroutine("BeforeReinitialization");
            if (handler != null)
            {
                yield return handler.OnDecisionApplied(decision, true);
            }
            yield return steps.StartCoroutine("AfterReinitialization");
        }
    }
}
