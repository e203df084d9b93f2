using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TordeRel.Coroutines.CustomCoroutines
{
    /// <summary>
    /// Handle of a routine run by the engine on its owner. The routine is flattened: nested
    /// IEnumerables and IEnumerators run in place, and only null and yield instructions reach the
    /// engine.
    /// </summary>
    public class CoroutineEx
    {
        private readonly MonoBehaviour owner;
        private readonly Coroutine coroutine;
        private bool started;

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Starts at once: the first step runs before the constructor returns. Restarting a stopped
        /// routine with a new handle resumes it where it stopped.
        /// </summary>
        internal CoroutineEx(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            IsRunning = true;
            coroutine = owner.StartCoroutine(Run(routine));
            // The engine refuses to start coroutines on inactive objects.
            if (!started)
            {
                IsRunning = false;
            }
        }

        public void Stop()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            if (owner != null && coroutine != null)
            {
                owner.StopCoroutine(coroutine);
            }
        }

        private IEnumerator Run(IEnumerator routine)
        {
            started = true;
            while (IsRunning && routine.MoveNext())
            {
                yield return routine.Current;
            }
            IsRunning = false;
        }

        internal static IEnumerator Flatten(IEnumerable routine)
        {
            var stack = new Stack<IEnumerator>();
            if (routine != null)
            {
                stack.Push(routine.GetEnumerator());
            }
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerable nested && !(current is string))
                {
                    stack.Push(nested.GetEnumerator());
                }
                else if (current is IEnumerator inner)
                {
                    stack.Push(inner);
                }
                else
                {
                    yield return current;
                }
            }
        }
    }
}
