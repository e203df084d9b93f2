/*
 * Stands in for a prefab: in play mode, enabling the component instantiates the prefab under the
 * same parent with this object's local placement, scale, name and sibling index, and Collapse
 * destroys that copy again. A copy that is a pooled Poolable instance is tracked through a
 * PoolableReference, so Expand and Collapse can notice it was reclaimed elsewhere and drop the
 * stale field. ExpandHierarchy repeats this for shadows nested in the copy.
 */
using UnityEngine;
using System.Collections.Generic;
using TordeRel;

[ExecuteInEditMode]
public class PrefabShadow : MonoBehaviour {
    private enum DialogOption {
        Collapse = 0,
        ApplyAndCollapse = 1,
        Cancel = 2
    }

    public static readonly Dictionary<GameObject, PrefabShadow> prefabShadows = new Dictionary<GameObject, PrefabShadow>();
    private const string expandUndoName = "Expand Prefab Shadow";
    private const string collapseUndoName = "Collapse Prefab Shadow";
    public GameObject prefab;

    /// <summary>Shadowed instance. Do not instantiate this from outside.</summary>
    [SerializeField]
    private Transform _instance;

    /// <summary>
    /// Set only while the copy is a pooled instance; null otherwise, leaving Expand and Collapse to
    /// rely on _instance alone.
    /// </summary>
    private PoolableReference<Transform> _poolableTransform = null;

    public bool isExpanded {
        get {
            return _instance != null;
        }
    }

    void Awake() {
        // Only do this at runtime to allow the prefab to be moved while we only look at it in the editor.
        if (Application.isPlaying) {
            if (prefab == null) {
                this.enabled = false;
                Debug.LogWarning("Empty PrefabShadow", this);
                return;
            }
            // A copy serialized with the scene was not made through Poolable, so it is linked to
            // the prefab's Poolable here and given a fresh serial number, making it count as a
            // pooled instance.
            if (prefab.GetComponent<Poolable>() != null) {
                if (_instance != null) {
                    Poolable.InitializeInstance(prefab, _instance.gameObject);
                }
            }
        }
    }
    void OnEnable() {
        if (Application.isPlaying) {
            Expand();
        }
    }

    public void Expand() {
        if (_instance != null && _poolableTransform != null && _poolableTransform.Get() == null) {
            // The pooled instance was destroyed externally. This reference is no longer valid
            _instance = null;
        }

        if (prefab != null && _instance == null) {
            using (Initializer.Lock()) {
                // UI objects use the RectTransform overload so pivot, anchors, anchored position
                // and size are copied instead of a plain local position.
                if (transform is RectTransform) {
                    var rt = transform as RectTransform;
                    _instance = GameObjectHelper.InstantiateWithRectTransform(
                        prefab, transform.parent, rt.pivot, rt.anchorMin, rt.anchorMax, rt.anchoredPosition, rt.sizeDelta,
                        rotation:transform.localRotation, localScale:transform.localScale,
                        name:gameObject.name, activation: ActivationType.AlwaysActivate).transform;
                }
                else {
                    _instance = GameObjectHelper.Instantiate(prefab, transform.parent, localPosition:transform.localPosition,
                        rotation:transform.localRotation, localScale:transform.localScale,
                        name:gameObject.name, activation: ActivationType.AlwaysActivate).transform;
                }

                var poolable = _instance.GetComponent<Poolable>();
                if (poolable != null && poolable.isPooledInstance) {
                    if (_poolableTransform == null) {
                        _poolableTransform = new PoolableReference<Transform>();
                    }
                    _poolableTransform.Set(_instance);
                }
                else {
                    _poolableTransform = null;
                }
                // The copy is added last under the shared parent, so taking this object's index
                // places it directly before the shadow; e.g. shadow at 2 moves to 3 and the copy
                // takes 2.
                _instance.SetSiblingIndex(transform.GetSiblingIndex());
            }
            // When the copy's active state differs from this object's, it is deactivated at once
            // or its activation is handed to Initializer.
            if (_instance != null && _instance.gameObject.activeSelf != gameObject.activeSelf) {
                if (gameObject.activeSelf) {
                    Initializer.ActivateOnUnlock(_instance.gameObject);
                }
                else {
                    _instance.gameObject.SetActive(false);
                }
            }
            if (_instance != null) {
                _instance.transform.SetSiblingIndex(transform.GetSiblingIndex());
            }
        }
    }

    public void ExpandHierarchy() {
        Expand();
        // Nested shadows are found including inactive ones, and each expands its own subtree in
        // turn.
        var prefabShadows = _instance.GetComponentsInChildren<PrefabShadow>(true);
        foreach (var shadow in prefabShadows) {
            shadow.ExpandHierarchy();
        }
    }

    public void Collapse() {
        if (_instance != null) {
            // A tracked pooled copy that is already gone only has the field cleared, so nothing is
            // destroyed twice.
            if (_poolableTransform != null) {
                if (_poolableTransform.Get() == null) {
                    // Instance was destroyed externally
                    _instance = null;
                    return;
                }
                _poolableTransform.Set(null);
            }
            GameObjectHelper.DestroyImmediate(_instance.gameObject);
        }
        _instance = null;
    }

    public GameObject instance {
        get {
            if(_instance == null) {
                return null;
            } else {
                return _instance.gameObject;
            }
        } set {
            // The setter replaces the field without destroying the previous copy or updating the
            // pooled reference.
            if (value == null) {
                _instance = null;
            } else {
                _instance = value.transform;
            }
        }
    }
}
