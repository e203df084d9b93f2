using TordeRel;
using TordeRel.Dependency;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A component to mark GameObjects as poolable.
/// You use <see cref="Poolable.Instantiate"/>/<see cref="Poolable.Destroy"/>/<see cref="Poolable.Preload"/> to pool your GameObjects.
/// </summary>
[AddComponentMenu("TordeRel/Poolable")]
public sealed class Poolable : MonoBehaviour {
    #region Settings

    /// <summary>
    /// Whether pooling is enabled(i.e. <see cref="TordeRelSettings.poolingEnabled" />)
    /// </summary>
    public static bool IsPoolingEnabled {
        get { return TordeRel.TordeRelSettings.poolingEnabled; }
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Parks this prefab's pool under a root kept across scene loads.
    /// </summary>
    [SerializeField]
    private bool doNotDestroyOnLoad;

    [SerializeField]
    private bool preloadImmediately = true;

    /// <summary>
    /// Zero or less means no limit. When the pool is full, _Release destroys the copy with the
    /// highest serial number.
    /// </summary>
    [SerializeField]
    private int poolSize;

    /// <summary>
    /// Target number of idle copies. Preloading only tops the pool up to it.
    /// </summary>
    [SerializeField]
    private int preloadCount;

    /// <summary>
    /// Replays Awake and OnDestroy on every component by reflection when a copy is reused or
    /// released.
    /// </summary>
    [SerializeField]
    private bool simulateUnityMessages = true;

    /// <summary>
    /// Sends OnPoolableActivated and OnPoolableDeactivated on reuse and release.
    /// </summary>
    [SerializeField]
    private bool sendPoolingMessages;
    #endregion

    /// <summary>
    /// Post-incremented in InitializeInstance, so the first copy gets 0 and numbers are never
    /// reused.
    /// </summary>
    private static int _globalSerialNumber = 0;
    private int _serialNumber = -1;

    #region Instance Members

    /// <summary>
    /// Gets the serial number of this instance. The serial number is unique for all <see cref="Poolable"/> instances.
    /// </summary>
    public int serialNumber {
        get { return _serialNumber; }
    }

    /// <summary>
    /// Gets the version of this instance.
    /// The version is incremented by <see cref="Poolable.Destroy"/>.
    /// </summary>
    public int version {
        get;
        private set;
    }

    /// <summary>
    /// Whether this is a copy made from a pooled prefab, so it goes back to that prefab's pool.
    /// </summary>
    public bool isPooledInstance {
        get { return IsValid(this); }
    }

    private bool _wasAwakeCalledOnce = false;
    private bool _wasOnDestroyCalled = false;
    private bool _wasOnPoolableDeactivatedCalled = false;

    /// <summary>
    /// Also runs when SimulateUnityAwake replays Awake, which re-arms the simulated OnDestroy for
    /// the next release.
    /// </summary>
    private void Awake() {
        _wasAwakeCalledOnce = true;
        _wasOnDestroyCalled = false;
    }

    /// <summary>
    /// Set by a real or a replayed OnDestroy, so one release never replays it twice.
    /// </summary>
    private void OnDestroy() {
        _wasOnDestroyCalled = true;
    }

    /// <summary>
    /// The prefab's Poolable, which keys the pool. While null, IsValid is false and the object is
    /// destroyed rather than pooled.
    /// </summary>
    private Poolable _originalPoolable = null;

    #endregion

    #region Helper Message Methods

    private void OnPoolableActivated() {
        _wasOnPoolableDeactivatedCalled = false;
    }

	private void OnPoolableDeactivated() {
        _wasOnPoolableDeactivatedCalled = true;
    }

    /// <summary>
    /// Finds only methods declared on or inherited as visible by the runtime type. It invokes with
    /// no arguments, so a same-named method with parameters makes Invoke throw.
    /// </summary>
    private static void _InvokeMethodByName(MonoBehaviour behaviour, string methodName) {
        var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (method != null) {
            method.Invoke(behaviour, null);
        }
    }

    /// <summary>
    /// Includes inactive children by default because released and parked copies are inactive when
    /// messages are sent.
    /// </summary>
    private static void _BroadcastMessageToAllChildren(GameObject go, string message, bool includeInactive = true) {
        foreach (var behaviour in go.GetComponentsInChildren<MonoBehaviour>(includeInactive)) {
            _InvokeMethodByName(behaviour, message);
        }
    }
	#endregion

	#region Helper Methods

    /// <summary>
    /// Instantiate an object at the position of <paramref name="original"/>
    /// When it is a <see cref="Poolable"/> and pooling is enabled, 
    /// either a newly instantiated object or a pooled object is returned.
    /// Otherwise standard instatiation is used.
    /// </summary>
    public static GameObject Instantiate(GameObject original) {
        if (original == null) throw new System.ArgumentNullException("original");
        return Instantiate(original, position:original.transform.position, rotation:original.transform.rotation);
    }

    /// <summary>
    /// Prepare <see cref="Poolable"/> GameObject for use.
    /// When <paramref name="original"/> is a <see cref="Poolable" /> and pooling is enabled, new instantiation of this prefab will
    /// return a pooled object is available.
    /// </summary>
    /// <param name="original">Original GameObject to check.</param>
    public static void Preload(GameObject original) {
        if (original == null) return;
        var poolable = original.GetComponent<Poolable>();
        // A disabled Poolable opts the prefab out of pooling.
        if (poolable == null || !poolable.enabled) return;
        _Preload(poolable);
    }

    private static void _Preload(Poolable poolable) {
        var pool = _GetPool(poolable);
        var instance = poolable.gameObject;
        // Tops up from the current idle count. With 3 parked and preloadCount 5, two copies are
        // made.
        for (int c = pool.childCount; c < poolable.preloadCount; c++) {
            _InstantiateNew(pool, instance, Vector3.zero, Quaternion.identity).transform.SetParent(pool);
        }
    }

    /// <summary>
    /// Instantiate an object at the <paramref name="position"/> and with <paramref name="rotation"/>
    /// When it is a <see cref="Poolable"/> and pooling is enabled, 
    /// either a newly instantiated object or a pooled object is returned.
    /// Otherwise standard instatiation is used.
    /// </summary>
    /// <param name="position">The optional position of the prefab</param>
    /// <param name="rotation">The optional rotation of the prefab.</param>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
        if (original == null) throw new System.ArgumentNullException("original");
        var poolable = original.GetComponent<Poolable>();
        if (!IsPoolingEnabled || poolable == null) {
            return Object.Instantiate(original, position, rotation);
        } else {
            // Plain copy with its Poolable removed, so it can never be returned to a pool.
            if (!poolable.enabled) {
                // Poolable was initially disabled.
                var instance = Object.Instantiate(original, position, rotation);
                poolable = instance.GetComponent<Poolable>();
                poolable.enabled = false;
                Object.DestroyImmediate(poolable);
                return instance;
            }
            return _Instantiate(poolable, position, rotation);
        }
    }

	#endregion

	#region Static Interface

    /// <summary>
    /// Destroy an object. Unlike UnityEngine.Object.Destroy, the object will not be subject to
    /// the destroy queue of UnityEngine and will released/destroyed immediately.
    /// 
    /// @note This method is not 'DestroyImmediate'. This method is dependency aware and
    /// will effectively work on the next possible TordeRel.Dependency synchronization,
    /// if used by TordeRel.Dependency.
    /// </summary>
    /// <param name="instance">Instance to destroy.</param>
    public static void Destroy(GameObject instance) {
        // Deactivates now. The release runs later, when DependencySynchronizer executes the queued
        // action.
        if (instance == null) return;
        instance.SetActive(false);
        DependencySynchronizer.Add(new DependencyAction(()=>DestroyImmediate(instance)), int.MaxValue, 0, 0);
    }

    /// <summary>
    /// Destroy an object. Unlike UnityEngine.Object.Destroy, the object will not be subject to
    /// the destroy queue of UnityEngine and will released/destroyed immediately.
    /// </summary>
    /// <param name="instance">Instance to destroy.</param>
    public static void DestroyImmediate(GameObject instance) {
        if (instance == null) return;
        if (!IsPoolingEnabled) {
            Object.DestroyImmediate(instance);
            return;
        }

        // Every Poolable in the hierarchy, inactive ones included, goes back to its own pool.
        // Whatever remains is destroyed.
        var list = instance.GetComponentsInChildren<Poolable>(true);
        if (list.Length == 1) {
            var poolable = list[0];
            if (IsValid(poolable)) {
                _SetActive(poolable.gameObject, false);
                SimulateUnityOnDestroy(poolable.gameObject);
                _Release(poolable);
                // The whole instance is poolable. Dont destroy it.
                if (poolable.gameObject == instance) {
                    instance = null;
                }
            }
        } else if(list.Length > 1) {
            // Versions are captured before any release. A copy already released during this pass
            // changes version and is skipped.
            var helperList = new List<DestroyHelper>(list.Length);
            for (int i = 0; i < list.Length; i++) {
                helperList.Add(new DestroyHelper(list[i], instance.transform));
            }
            // Deepest first, so children get OnDestroy and are detached into their pools before
            // their parents.
            helperList.Sort((a, b) => b.hierarchyDepth - a.hierarchyDepth);
            for (int i = 0; i < helperList.Count; i++) {
                var poolable = helperList[i].poolable;
                if (poolable.version == helperList[i].version && IsValid(poolable)) {
                    _SetActive(poolable.gameObject, false);
                    SimulateUnityOnDestroy(poolable.gameObject);
                }
            }
            // Release only after every OnDestroy was replayed, so handlers still see the intact
            // hierarchy.
            for (int i = 0; i < helperList.Count; i++) {
                var poolable = helperList[i].poolable;
                if (poolable.version == helperList[i].version && IsValid(poolable)) {
                    _Release(poolable);
                    // The whole instance is poolable. Dont destroy it.
                    if (poolable.gameObject == instance) {
                        instance = null;
                    }
                }
            }
        }
        if (instance != null) {
            Object.DestroyImmediate(instance);
        }
    }

    #endregion
    #region Helper Methods

    private struct DestroyHelper {
        public Poolable poolable;
        public int hierarchyDepth;
        public int version;

        public DestroyHelper(Poolable poolable, Transform depthStop) {
            this.poolable = poolable;
            version = poolable.version;
            hierarchyDepth = 0;
            // Counts steps up to depthStop, excluding it. The root is 0, a child 1 and a
            // grandchild 2.
            for (var parent = poolable.transform; parent != depthStop && parent != null; parent = parent.parent) {
                ++hierarchyDepth;
            }
        }
    }
    private static void _Release(Poolable poolable) {
        var instance = poolable.gameObject;
        // Deactivate (with all children)
        _SetActive(instance, false);

        // Invalidates every Reference taken before this release.
        poolable.version++;
        // Pools are keyed by the prefab's Poolable, not this copy.
        var pool = _GetPool(poolable._originalPoolable);
        Poolable removed = null;
        // With the pool full, the highest serial among the parked copies and this one is dropped.
        // For example, with poolSize 2, parked 3 and 7, and releasing 5, copy 7 is destroyed and 5
        // is parked. Releasing 9 would destroy 9 itself.
        if (poolable.poolSize > 0 && pool.childCount >= poolable.poolSize) {
            removed = poolable;
            for (int i = pool.childCount, j = 0; j < i; j++) {
                var checkingPoolable = pool.GetChild(j).GetComponent<Poolable>();
                if (checkingPoolable.serialNumber > removed.serialNumber) {
                    removed = checkingPoolable;
                }
            }
        }
        if (removed != poolable) {
            instance.transform.SetParent(pool);
        }

        if(removed != null) {
            // A dropped parked copy leaves the pool now, so until the destroy at frame end it is
            // neither handed out nor counted.
            if (removed != poolable) {
                removed.transform.SetParent(null);
            }
            Object.Destroy(removed.gameObject);
        }
    }

    private static GameObject _Instantiate(Poolable poolable, Vector3 position, Quaternion rotation) {
        var original = poolable.gameObject;
        var pool = _GetPool(poolable);
        GameObject result;

        int parkedCount = pool.childCount;
        if (parkedCount == 0) {
            result = _InstantiateNew(pool, original, position, rotation);
        } else {
            // Reuses the most recently parked copy.
            var parked = pool.GetChild(parkedCount-1);
            parked.SetParent(null);
            // Placed as a new copy would be, not where it was released.
            parked.position = position;
            parked.rotation = rotation;
            result = parked.gameObject;
            // Runs before activation. A copy that never awoke only gets OnPoolableAwake, since
            // activation delivers its real Awake.
            SimulateUnityAwake(result);
        }
        // A copy is activated only if the prefab itself is active.
        if (original.activeSelf) {
            _SetActive(result, true);
        }
        return result;
    }

    /// <summary>
    /// Instantiate and register instance.
    /// </summary>
    /// <param name="pool">Pool transform to where newly created instance is parented(set to inactive).</param>
    private static GameObject _InstantiateNew(Transform pool, GameObject original, Vector3 position, Quaternion rotation) {
        // The original is made inactive so the copy is created inactive and cannot wake before
        // InitializeInstance. The finally block restores it even if Instantiate throws.
        var oldActive = original.activeSelf;
        try {
            if (oldActive) {
                original.SetActive(false);
            }
            var result = Object.Instantiate(original, position, rotation);
            // Initialize serial and original instance.
            InitializeInstance(original, result);

            return result;
        } finally {
            if (oldActive) {
                original.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Initialize <paramref name="instance"/> with data of <paramref name="original"/>. This must happen before the 'Awake' message
    /// is send out on instance otherwise script will not have the chance to query if they are pooled or not
    /// during their 'Awake'.
    /// </summary>
    public static void InitializeInstance(GameObject original, GameObject instance) {
        var poolable = instance.GetComponent<Poolable>();
        if (poolable == null) return;
        poolable._originalPoolable = original.GetComponent<Poolable>();
        poolable._serialNumber = _globalSerialNumber++;
    }

    private static bool IsValid(Poolable poolable) {
        return poolable != null && poolable._originalPoolable != null;
    }

    private static Poolable _GetPoolableInstance(GameObject go) {
        var instance = go.GetComponent<Poolable>();
        if (!IsValid(instance)) return null;
        return instance;
    }

    /// <summary>
    /// Simulates 'Awake' and sends the pooling messages.
    /// </summary>
    /// <param name="instance">The instance.</param>
    private static void SimulateUnityAwake(GameObject instance) {
        var poolableInstance = _GetPoolableInstance(instance);
        if (poolableInstance == null) return;

        if (!poolableInstance._wasAwakeCalledOnce) {
            _BroadcastMessageToAllChildren(instance, "OnPoolableAwake");
        }

        if (poolableInstance.simulateUnityMessages && poolableInstance._wasAwakeCalledOnce) {
            _BroadcastMessageToAllChildren(instance, "Awake");
        }
        if (poolableInstance.sendPoolingMessages) {
            _BroadcastMessageToAllChildren(instance, "OnPoolableActivated");
        }
    }

    /// <summary>
    /// Simulates 'OnDestroy' and sends the pooling messages.
    /// </summary>
    /// <param name="instance">The instance.</param>
    private static void SimulateUnityOnDestroy(GameObject instance) {
        var poolableInstance = _GetPoolableInstance(instance);
        if (poolableInstance == null) return;
        if (poolableInstance.simulateUnityMessages && !poolableInstance._wasOnDestroyCalled) {
            _BroadcastMessageToAllChildren(instance, "OnDestroy");
        }

        if (poolableInstance.sendPoolingMessages && !poolableInstance._wasOnPoolableDeactivatedCalled) {
            _BroadcastMessageToAllChildren(instance, "OnPoolableDeactivated");
        }
    }

    private static Transform _poolTransform = null;
    private static Transform _persistentPoolTransform = null;

    private static Dictionary<Poolable, Transform> _pools = new Dictionary<Poolable, Transform>();

    /// <summary>
    /// Get the pool 
    /// </summary>
    internal static Transform _GetPool(Poolable poolable) {
        if (poolable == null) return null;
        Transform result;
        // An entry reading null had its pool destroyed, for example by a scene unload, so it is
        // rebuilt.
        if (!_pools.TryGetValue(poolable, out result) || result == null) {
            // Instance ID padded to seven digits plus the prefab name. For example, ID 42 and
            // "Bullet" give "0000042 Bullet", and ID -42 gives "-0000042 Bullet".
            result = new GameObject(poolable.GetInstanceID().ToString("0000000") + " " + poolable.gameObject.name).transform;
            if (poolable.doNotDestroyOnLoad) {
                if (_persistentPoolTransform == null) {
                    var go = new GameObject("_PoolPersistent");
                    // Inactive roots keep every parked copy inactive in the hierarchy whatever its
                    // own active flag.
                    go.SetActive(false);
                    Object.DontDestroyOnLoad(go);
                    _persistentPoolTransform = go.transform;
                }
                result.parent = _persistentPoolTransform;
            } else {
                if (_poolTransform == null) {
                    var go = new GameObject("_Pool");
                    go.SetActive(false);
                    _poolTransform = go.transform;
                }
                result.parent = _poolTransform;
            }
            // Registered before preloading, because Preload calls back into _GetPool and must find
            // this entry.
            _pools[poolable] = result;
            if (poolable.preloadImmediately) {
                Preload(poolable.gameObject);
            }
        }
        return result;
    }

    private static void _SetActive(GameObject obj, bool active) {
        if (obj.activeSelf != active) {
            obj.SetActive(active);
        }
    }

    private static bool _GetActive(GameObject obj) {
        return obj.activeSelf;
    }

    #endregion


    /// <summary>
    /// Handle to a component on a pooled copy that resolves to null once that copy is released and
    /// its version changes.
    /// </summary>
    public struct Reference<T> where T : Component {
        private Poolable _pooledObj;
        private int _version;
        private T _objComponent;

        public Reference (T componentOfPoolable) {
            this = default(Reference<T>);
            // A null or destroyed component gives an empty reference. Otherwise the component's
            // GameObject must carry a Poolable.
            if (!componentOfPoolable) {
                Reset();
                return;
            }
            _objComponent = componentOfPoolable;
            _pooledObj = _objComponent.GetComponent<Poolable>();
            _version = _pooledObj.version;
        }

        public void Reset () {
            _pooledObj = null;
            _objComponent = null;
            _version = 0;
        }

        public static implicit operator T (Reference<T> reference) {
            if (!reference._objComponent) {
                return null;
            }
            // The reference is passed by value, so clearing fields here does not change the
            // caller's copy. Each conversion rechecks the version.
            if(reference._pooledObj && reference._pooledObj.version != reference._version) {
                reference._objComponent = null;
                reference._pooledObj = null;
                return null;
            }
            return reference._objComponent;
        }

        public static implicit operator Reference<T>(T component) {
            return new Reference<T>(component);
        }

        public override int GetHashCode () {
            return _objComponent.GetInstanceID() ^ _version;
		}

		public override bool Equals (object obj) {
            // Compares the resolved component, so a stale reference equals null.
            return object.Equals((T)this, obj);
		}

        public static bool operator==(T component, Reference<T> reference) {
            return component == (T)reference;
        }
        public static bool operator==(Reference<T> reference, T component) {
            return component == (T)reference;
        }
        public static bool operator!=(T component, Reference<T> reference) {
            return component != (T)reference;
        }
        public static bool operator!=(Reference<T> reference, T component) {
            return component != (T)reference;
        }
    }

}
