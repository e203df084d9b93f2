using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TordeRel.Dependency
{
    /// <summary>
    /// The per-frame synchronization point: queued actions run once a frame, in LateUpdate of a
    /// hidden runner object, lower order first and in queue order within one order. Actions queued
    /// while the queue runs join the same pass.
    /// </summary>
    public static class DependencySynchronizer
    {
        private struct Entry
        {
            public DependencyAction action;
            public int order;
        }

        private static readonly List<Entry> queue = new List<Entry>();
        private static Runner runner;

        /// <summary>
        /// a and b are not used; they are kept for the callers' signature.
        /// </summary>
        public static void Add(DependencyAction action, int order, int a, int b)
        {
            EnsureRunner();
            if (action == null || action.queued)
            {
                return;
            }
            action.queued = true;
            // Inserted after every entry of the same or a lower order.
            var index = queue.Count;
            while (index > 0 && queue[index - 1].order > order)
            {
                index--;
            }
            queue.Insert(index, new Entry { action = action, order = order });
        }

        /// <summary>
        /// The always-active host that runs the queue; also hosts coroutines that belong to no
        /// object, such as a WaitAll branch waiting on a yield instruction.
        /// </summary>
        internal static MonoBehaviour EnsureRunner()
        {
            if (runner == null)
            {
                // A destroyed runner means the world was torn down: its queue belongs to it.
                foreach (var entry in queue)
                {
                    entry.action.queued = false;
                }
                queue.Clear();
                var go = new GameObject("TordeRel.DependencySynchronizer");
                go.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            return runner;
        }

        private static void Run()
        {
            while (queue.Count > 0)
            {
                var action = queue[0].action;
                queue.RemoveAt(0);
                action.queued = false;
                try
                {
                    action.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private sealed class Runner : MonoBehaviour
        {
            private void LateUpdate()
            {
                Run();
            }
        }
    }
}
