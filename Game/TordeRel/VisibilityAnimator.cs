using System;
using System.Collections;

namespace TordeRel
{
    /// <summary>
    /// The animation that shows or hides a Visibility's children. It draws nothing here: it runs
    /// for its duration in real time, then ends.
    /// </summary>
    public class VisibilityAnimator : SyncInitializationBehaviour
    {
        /// <summary>
        /// Seconds of real time before the animation starts, and how long it runs.
        /// </summary>
        public float delay;
        public float duration;

        /// <summary>
        /// Raised once, when the current animation ends.
        /// </summary>
        public event Action OnNextAnimationEnded;

        private UnityEngine.Coroutine animation;

        public void StartAnimation()
        {
            StopAnimation();
            SyncState = SyncState.Running;
            animation = StartCoroutine(Animate());
        }

        public void StopAnimation()
        {
            if (animation == null) return;
            StopCoroutine(animation);
            animation = null;
            SyncState = SyncState.Finished;
        }

        protected override void OnSyncronizationStarted()
        {
            StartAnimation();
        }

        protected override void OnSyncronizationInterrupted()
        {
            StopAnimation();
        }

        private IEnumerator Animate()
        {
            yield return Visibility.WaitForRealSeconds(duration);
            animation = null;
            SyncState = SyncState.Finished;
            var ended = OnNextAnimationEnded;
            OnNextAnimationEnded = null;
            if (ended != null) ended();
        }
    }
}
