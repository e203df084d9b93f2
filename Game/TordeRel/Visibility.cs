/*
 * Shows and hides a GameObject's children, optionally gated by synchronized services and driven by
 * emerge or vanish animations. Subclasses compute a nullable flag and call SetVisible, which
 * applies invert and ignores repeats unless forced. When nothing needs waiting or animating, it
 * toggles the children directly; otherwise it stops any earlier tracked coroutine and runs
 * SetVisibleCo as the new one. SetVisibleCo waits for the listed sync services, then for the
 * animator's awake and a real-time delay, then starts the animation and activates or deactivates
 * the children. The generic variants also wait for one or two injected services during awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TordeRel;
using TordeRel.Coroutines.CustomCoroutines;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

// ReSharper disable RedundantExtendsListEntry

// ReSharper disable once CheckNamespace
namespace TordeRel
{
    public class Visibility<T> : Visibility
    {
        [Injected] [UsedImplicitly] protected T service;

        protected override IEnumerable AwakeEx()
        {
            yield return WaitAll(
                base.AwakeEx(),
                GetService(out service));
        }
    }

    public class Visibility<T, T2> : Visibility
    {
        [Injected] [UsedImplicitly] protected T service;
        [Injected] [UsedImplicitly] protected T2 service2;

        protected override IEnumerable AwakeEx()
        {
            yield return WaitAll(
                base.AwakeEx(),
                GetService(out service),
                GetService(out service2));
        }
    }

    public class Visibility : InitializationBehaviour
    {
        /// <summary>
        /// This is the initial active state applied to the children in AwakeEx.
        /// </summary>
        [SerializeField] private bool childrenActiveOnAwake;

        [FormerlySerializedAs("servicesToWaitBeforeBecomingVisible")]
        public List<SyncIniResetSruct> servicesToWaitForBeforeEmerging = new List<SyncIniResetSruct>();

        [FormerlySerializedAs("becomeVisibleAnimation")]
        public VisibilityAnimator emergeAnimation;

        [FormerlySerializedAs("servicesToWaitBeforeBecomingInvisible")]
        public List<SyncIniResetSruct> servicesToWaitForBeforeVanishing = new List<SyncIniResetSruct>();

        [FormerlySerializedAs("becomeInvisibleAnimation")]
        public VisibilityAnimator vanishAnimation;

        /// <summary>
        /// These two flags apply only to the first transition, while LastIsVisible is still null.
        /// </summary>
        public bool skipInitialEmergeAnimation;
        public bool skipInitialVanishAnimation;

        public bool invert;

        private CoroutineEx visibilityCoroutine;

        /// <summary>
        /// True when the last change toggled the children directly instead of running SetVisibleCo.
        /// </summary>
        private bool lightweight;

        /// <summary>
        /// When set, every change runs SetVisibleCo, even with no animations or wait lists
        /// configured.
        /// </summary>
        [SerializeField] private bool forceNoLightWeight;
        /// <summary>
        /// Null means no value has been set yet or the component was disabled; SetChildrenActive
        /// compares requests against it.
        /// </summary>
        public bool? IsVisible { get; protected set; }

        /// <summary>
        /// Holds the value IsVisible had before the latest change, so SetVisibleCo can detect the
        /// first transition.
        /// </summary>
        private bool? LastIsVisible { get; set; }

        protected override IEnumerable AwakeEx()
        {
            // The call is forced because IsVisible is still null here, and an unforced call would
            // be ignored.
            SetChildrenActive(childrenActiveOnAwake, true);

            return base.AwakeEx();
        }

        protected override void OnDisableEx()
        {
            // Clearing IsVisible makes the next SetVisible after re-enable count as a change, even
            // with the same value; LastIsVisible is kept, so the skip-initial flags do not apply
            // again.
            StopVisibilityCoroutine();
            IsVisible = null;

            //NOTE: onDisableEx() eats the yield return. Thus the subclass does not need yield return base.OnDisableEx() - which is contradictory to OnEnable 
            base.OnDisableEx();
        }

        protected void SetVisible(bool? isVisible, bool forceSet = false)
        {
            if (this == null)
            {
                //NOTE: for instances when methods are called on destroyed objects
                return;
            }

            // This is a lifted XOR: with invert set, true becomes false and false becomes true,
            // while null stays null.
            isVisible ^= invert;

            // This is a nullable comparison, so going from null to false counts as a change.
            var isVisibleChanged = isVisible != IsVisible;

            if (isVisibleChanged || forceSet)
            {
                StopVisibilityCoroutine();

                // LastIsVisible is captured before IsVisible is overwritten, so SetVisibleCo still
                // sees the previous state.
                LastIsVisible = IsVisible;
                IsVisible = isVisible;

                if (forceNoLightWeight)
                {
                    lightweight = false;
                    StartCoroutine(SetVisibleCo((bool) IsVisible), ref visibilityCoroutine);
                }
                else
                {
                    // The change is lightweight only when no animation and no wait list is
                    // configured; the children then toggle at once and no coroutine runs.
                    lightweight = emergeAnimation == null && vanishAnimation == null &&
                                  servicesToWaitForBeforeEmerging.Count == 0 &&
                                  servicesToWaitForBeforeVanishing.Count == 0;
                    if (lightweight)
                    {
                        SetChildrenActive((bool) IsVisible);
                    }
                    else
                    {
                        StartCoroutine(SetVisibleCo((bool) IsVisible), ref visibilityCoroutine);
                    }
                }

                // SetChanged runs on every applied change, whichever path was taken.
                SetChanged();
            }
        }

        private IEnumerable SetVisibleCo(bool visible)
        {
            // On the first transition, a matching skip flag toggles the children directly, with no
            // waits and no animation.
            if (LastIsVisible == null)
            {
                if (visible && skipInitialEmergeAnimation || !visible && skipInitialVanishAnimation)
                {
                    SetChildrenActive(visible);
                    yield break;
                }
            }

            if (!visible)
            {
                if (servicesToWaitForBeforeVanishing.Count != 0)
                {
                    yield return YieldForSyncServicesToFinish(servicesToWaitForBeforeVanishing);
                }

                if (vanishAnimation != null)
                {
                    // Waits for the animator to awake, then a real-time delay that still counts
                    // down when timeScale is zero.
                    yield return WaitForServiceToAwake(vanishAnimation);

                    //NOTE: For some reason it fails to count down when using WaitForServiceSync(vanishAnimation) if timeScale = 0
                    //NOTE: When invisible, prevent broken animations from blocking new animations from initializing
                    yield return Delayer(vanishAnimation.delay);
                    // If the vanish animation already reports Finished, nothing more happens here,
                    // and the children keep their current state.
                    if (vanishAnimation.SyncState != SyncState.Finished)
                    {
                        if (emergeAnimation != null)
                        {
                            emergeAnimation.StopAnimation();
                        }

                        // Deactivation waits for the animation's end event; that unforced call
                        // does nothing if IsVisible has become true in the meantime.
                        vanishAnimation.OnNextAnimationEnded += () => SetChildrenActive(false);

                        vanishAnimation.StartAnimation();
                    }
                }
                else
                {
                    if (emergeAnimation != null)
                    {
                        emergeAnimation.StopAnimation();
                    }

                    SetChildrenActive(false);
                }
            }
            else
            {
                // When emerging must wait on services or a positive delay, the children are hidden
                // first; the call is forced because IsVisible is already true and an unforced
                // false would be ignored.
                if (servicesToWaitForBeforeEmerging.Count != 0 || emergeAnimation != null && emergeAnimation.delay > 0)
                {
                    SetChildrenActive(false, true);
                }

                if (servicesToWaitForBeforeEmerging.Count != 0)
                {
                    yield return YieldForSyncServicesToFinish(servicesToWaitForBeforeEmerging);
                }

                if (emergeAnimation != null)
                {
                    yield return WaitForServiceToAwake(emergeAnimation);

                    //NOTE: For some reason it fails to count down when using WaitForServiceSync(emergeAnimation) if timeScale = 0
                    //NOTE: When visible, prevent broken animations from blocking new animations from initializing
                    yield return Delayer(emergeAnimation.delay);
                    if (emergeAnimation.SyncState != SyncState.Finished)
                    {
                        if (vanishAnimation != null)
                        {
                            vanishAnimation.StopAnimation();
                        }

                        // The animation starts before the children are activated, and the unforced
                        // activation passes because IsVisible is true.
                        emergeAnimation.StartAnimation();
                        SetChildrenActive(true);
                    }
                }
                else
                {
                    if (vanishAnimation != null)
                    {
                        vanishAnimation.StopAnimation();
                    }

                    SetChildrenActive(true);
                }
            }
        }

        /// <summary>
        /// Resets the enabled resetAndStart services of the list that matches the current IsVisible
        /// direction. It then walks toWait in order, restarting each such service and waiting for
        /// it to sync before moving to the next.
        /// </summary>
        private IEnumerable YieldForSyncServicesToFinish(List<SyncIniResetSruct> toWait)
        {
            if (!(bool) IsVisible)
            {
                for (int i = 0; i < servicesToWaitForBeforeVanishing.Count; i++)
                {
                    if (servicesToWaitForBeforeVanishing[i].behaviour.enabled &&
                        servicesToWaitForBeforeVanishing[i].resetAndStart)
                    {
                        servicesToWaitForBeforeVanishing[i].behaviour.InterruptAndResetSyncronization();
                    }
                }
            }

            if ((bool) IsVisible)
            {
                for (int i = 0; i < servicesToWaitForBeforeEmerging.Count; i++)
                {
                    if (servicesToWaitForBeforeEmerging[i].behaviour.enabled &&
                        servicesToWaitForBeforeEmerging[i].resetAndStart)
                    {
                        servicesToWaitForBeforeEmerging[i].behaviour.InterruptAndResetSyncronization();
                    }
                }
            }

            // Services are handled one at a time, so a later resetAndStart service is started only
            // after the earlier ones have finished syncing.
            for (int i = 0; i < toWait.Count; i++)
            {
                if (toWait[i].behaviour.enabled && toWait[i].resetAndStart)
                {
                    toWait[i].behaviour.StartSyncronization(SyncMode.AfterFirstSync, this);
                }

                yield return WaitForServiceSync(toWait[i].behaviour);
            }
        }

        [Serializable]
        public struct SyncIniResetSruct
        {
            public SyncInitializationBehaviour behaviour;
            public bool resetAndStart;
        }

        /// <summary>
        /// Yields the real-time wait as one step of the IEnumerable-based coroutine.
        /// </summary>
        public IEnumerable Delayer(float delay)
        {
            yield return WaitForRealSeconds(delay);
        }

        /// <summary>
        /// Uses Time.realtimeSinceStartup, so timeScale has no effect: with start 10.0 and time
        /// 0.5, it yields each frame until real time reaches 10.5. A zero or negative time ends at
        /// once.
        /// </summary>
        public static IEnumerator WaitForRealSeconds(float time)
        {
            float start = Time.realtimeSinceStartup;

            while (Time.realtimeSinceStartup < start + time)
            {
                yield return null;
            }
        }

        private void StopVisibilityCoroutine()
        {
            // Does nothing when no coroutine is tracked, and clears the reference after stopping,
            // so repeated calls do nothing.
            if (visibilityCoroutine == null)
            {
                return;
            }

            visibilityCoroutine.Stop();
            visibilityCoroutine = null;
        }

        /// <summary>
        /// Unforced calls are dropped unless isActive matches IsVisible, which discards stale
        /// requests such as a deferred vanish end after the object became visible again; force
        /// bypasses this check.
        /// </summary>
        private void SetChildrenActive(bool isActive, bool force = false)
        {
            if (force == false && IsVisible != isActive)
            {
                return;
            }

            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform myChild = transform.GetChild(i);
                if (myChild != null)
                {
                    myChild.gameObject.SetActive(isActive);
                }
            }
        }
    }
}
