using System;
using System.Collections.Generic;
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// Defers the activation of objects made inside a lock until the outermost lock is released,
    /// so a whole instantiated hierarchy is placed before anything in it wakes.
    /// </summary>
    public static class Initializer
    {
        private static int lockCount;
        private static readonly List<GameObject> pending = new List<GameObject>();

        private class Unlocker : IDisposable
        {
            public void Dispose()
            {
                if (--lockCount > 0) return;
                var objects = pending.ToArray();
                pending.Clear();
                foreach (var go in objects)
                {
                    if (go != null) go.SetActive(true);
                }
            }
        }

        public static IDisposable Lock()
        {
            ++lockCount;
            return new Unlocker();
        }

        public static void ActivateOnUnlock(GameObject go)
        {
            if (lockCount > 0)
            {
                pending.Add(go);
            }
            else
            {
                go.SetActive(true);
            }
        }
    }
}
