using System;
using System.Collections;
using System.Collections.Generic;
using TordeRel.Coroutines.CustomCoroutines;
using TordeRel.Dependency;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TordeRel
{
    /// <summary>
    /// Owns Awake, OnEnable, OnDisable and OnDestroy. Awake runs the AwakeEx chain; when it ends the
    /// object is initialized, then OnEnableEx runs if enabled, then OnServiceChanged once. Later,
    /// each SetChanged of a service got through GetService brings one OnServiceChanged per
    /// synchronization.
    /// </summary>
    public class InitializationBehaviour : MonoBehaviour, IDependencyObject
    {
        private static readonly object[] Done = new object[0];

        /// <summary>
        /// Live objects, in the order of their Awake.
        /// </summary>
        private static readonly List<InitializationBehaviour> registry = new List<InitializationBehaviour>();

        /// <summary>
        /// Dependents holding changes not yet delivered.
        /// </summary>
        private static readonly List<InitializationBehaviour> dirty = new List<InitializationBehaviour>();

        private static readonly DependencyAction dispatch = new DependencyAction(Dispatch);

        private readonly List<InitializationBehaviour> dependents = new List<InitializationBehaviour>();
        private HashSet<object> pendingChanges = new HashSet<object>();
        private HashSet<object> currentChanges;
        private bool notifyPending;

        private bool initialized;
        private bool isEnabled;
        private IEnumerator awakeRoutine;
        private CoroutineEx awakeCoroutine;
        private bool awakeInterrupted;

        private void Awake()
        {
            registry.Add(this);
            awakeRoutine = RunAwake();
            awakeCoroutine = new CoroutineEx(this, awakeRoutine);
        }

        private void OnEnable()
        {
            isEnabled = true;
            if (initialized)
            {
                OnEnableEx();
                Deliver();
            }
            else if (awakeInterrupted)
            {
                awakeInterrupted = false;
                awakeCoroutine = new CoroutineEx(this, awakeRoutine);
            }
        }

        private void OnDisable()
        {
            isEnabled = false;
            if (initialized)
            {
                OnDisableEx();
            }
            else if (!gameObject.activeInHierarchy && awakeCoroutine != null)
            {
                // The engine stops coroutines of deactivated objects; the chain resumes on the next
                // OnEnable.
                awakeCoroutine.Stop();
                awakeInterrupted = true;
            }
        }

        private void OnDestroy()
        {
            registry.Remove(this);
            dependents.Clear();
            OnDestroyEx();
        }

        private IEnumerator RunAwake()
        {
            var chain = CoroutineEx.Flatten(AwakeEx());
            while (chain.MoveNext())
            {
                yield return chain.Current;
            }
            initialized = true;
            awakeRoutine = null;
            notifyPending = true;
            if (isEnabled)
            {
                OnEnableEx();
                Deliver();
            }
        }

        protected virtual IEnumerable AwakeEx()
        {
            return Done;
        }

        protected virtual void OnEnableEx()
        {
        }

        protected virtual void OnDisableEx()
        {
        }

        protected virtual void OnDestroyEx()
        {
        }

        protected virtual void OnServiceChanged()
        {
        }

        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// True inside OnServiceChanged for each service whose SetChanged was not yet delivered.
        /// </summary>
        protected bool HasChanged(object service)
        {
            return service != null && currentChanges != null && currentChanges.Contains(service);
        }

        /// <summary>
        /// Each dependent gets one OnServiceChanged at the next synchronization, however many
        /// SetChanged calls come before it.
        /// </summary>
        public void SetChanged()
        {
            if (MarkDependents())
            {
                DependencySynchronizer.Add(dispatch, 0, 0, 0);
            }
        }

        /// <summary>
        /// SetChanged delivered now instead of at the next synchronization.
        /// </summary>
        internal void SetChangedImmediate()
        {
            MarkDependents();
            Deliver(dependents.ToArray());
        }

        private bool MarkDependents()
        {
            dependents.RemoveAll(d => d == null);
            foreach (var dependent in dependents)
            {
                dependent.pendingChanges.Add(this);
                if (!dirty.Contains(dependent))
                {
                    dirty.Add(dependent);
                }
            }
            return dependents.Count > 0;
        }

        private static void Dispatch()
        {
            var list = dirty.ToArray();
            dirty.Clear();
            Deliver(list);
        }

        private static void Deliver(InitializationBehaviour[] list)
        {
            foreach (var dependent in list)
            {
                try
                {
                    if (dependent != null)
                    {
                        dependent.Deliver();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e, dependent);
                }
            }
        }

        /// <summary>
        /// Disabled or uninitialized dependents keep their changes until they are enabled.
        /// </summary>
        private void Deliver()
        {
            if (!initialized || !isEnabled || !notifyPending && pendingChanges.Count == 0)
            {
                return;
            }
            var previous = currentChanges;
            currentChanges = pendingChanges;
            pendingChanges = new HashSet<object>();
            notifyPending = false;
            try
            {
                OnServiceChanged();
            }
            finally
            {
                currentChanges = previous;
            }
        }

        public static IEnumerable WaitAll(params IEnumerable[] routines)
        {
            var branches = new List<IEnumerator>();
            foreach (var routine in routines)
            {
                branches.Add(CoroutineEx.Flatten(routine));
            }
            // A branch that yields a yield instruction is held by a coroutine on the synchronizer's
            // runner that waits on it; the others step once a frame.
            var holds = new CoroutineEx[branches.Count];
            while (true)
            {
                for (var i = 0; i < branches.Count; i++)
                {
                    if (branches[i] == null || holds[i] != null && holds[i].IsRunning)
                    {
                        continue;
                    }
                    holds[i] = null;
                    if (!branches[i].MoveNext())
                    {
                        branches[i] = null;
                    }
                    else if (branches[i].Current != null)
                    {
                        holds[i] = new CoroutineEx(DependencySynchronizer.EnsureRunner(), Hold(branches[i].Current));
                    }
                }
                if (branches.TrueForAll(b => b == null))
                {
                    yield break;
                }
                yield return null;
            }
        }

        private static IEnumerator Hold(object instruction)
        {
            yield return instruction;
        }

        /// <summary>
        /// Assigns service at once and returns a wait for its AwakeEx. Lookup without a name: this
        /// GameObject and its parents, then the registered objects, then every active
        /// MonoBehaviour, then registered objects on inactive GameObjects. With a name, the same
        /// order among the objects whose GameObject has that name. b1 and b2 are not used; notify
        /// makes this a dependent that gets OnServiceChanged when the service changes.
        /// </summary>
        public IEnumerable GetService<T>(out T service, string name = null, bool b1 = false, bool b2 = true, bool notify = true)
        {
            var wait = Resolve(out service, name, notify);
            if (IsNull(service))
            {
                Debug.LogWarning("[" + GetType().Name + "] " + gameObject.name + ": no service " + typeof(T).Name +
                                 (string.IsNullOrEmpty(name) ? "" : " named '" + name + "'") + " found");
            }
            return wait;
        }

        public IEnumerable TryGetService<T>(out T service, string name = null, bool b1 = false)
        {
            return Resolve(out service, name, true);
        }

        private IEnumerable Resolve<T>(out T service, string name, bool notify)
        {
            service = Find(c => c is T, name) is T found ? found : default(T);
            var provider = service as InitializationBehaviour;
            if (provider == null)
            {
                return Done;
            }
            if (notify && !provider.dependents.Contains(this))
            {
                provider.dependents.Add(this);
            }
            return WaitForServiceToAwake(provider);
        }

        private Component Find(Predicate<Component> isService, string name)
        {
            Predicate<Component> fits = c => c != null && c != this && isService(c) &&
                                             (string.IsNullOrEmpty(name) || c.gameObject.name == name);
            for (var t = transform; t != null; t = t.parent)
            {
                var found = Array.Find(t.GetComponents<Component>(), fits);
                if (found != null)
                {
                    return found;
                }
            }
            registry.RemoveAll(r => r == null);
            var active = registry.Find(r => fits(r) && r.gameObject.activeInHierarchy);
            if (active != null)
            {
                return active;
            }
            var any = Array.Find(Object.FindObjectsOfType<MonoBehaviour>(), fits);
            return any != null ? any : registry.Find(fits);
        }

        /// <summary>
        /// Ends when service has finished its AwakeEx, or at once when service is null or destroyed.
        /// </summary>
        protected IEnumerable WaitForServiceToAwake(InitializationBehaviour service)
        {
            while (service != null && !service.initialized)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Ends when service has finished its synchronization.
        /// </summary>
        protected IEnumerable WaitForServiceSync(SyncInitializationBehaviour service)
        {
            while (service != null && service.SyncState != SyncState.Finished)
            {
                yield return null;
            }
        }

        public CoroutineEx StartCoroutine(IEnumerable routine)
        {
            return new CoroutineEx(this, CoroutineEx.Flatten(routine));
        }

        /// <summary>
        /// Stops the routine handle points to, then starts routine and stores its handle there.
        /// </summary>
        public void StartCoroutine(IEnumerable routine, ref CoroutineEx handle)
        {
            if (handle != null)
            {
                handle.Stop();
            }
            handle = StartCoroutine(routine);
        }

        private static bool IsNull(object o)
        {
            return o == null || o is Object unityObject && unityObject == null;
        }
    }
}
