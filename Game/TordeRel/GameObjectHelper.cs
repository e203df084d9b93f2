/*
 * Instantiate deactivates the original while Poolable copies it, so the copy starts inactive, and
 * then restores the original's state. It then places the copy under the parent, using either the
 * given values or the original's local transform values and name, and hands the copy to
 * Initializer for activation. InstantiateWithRectTransform holds Initializer.Lock for the whole
 * call, so the copy's rect values are set within the same lock as its activation request. Destroy
 * and DestroyImmediate pass the object to Poolable.
 */
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// Pool-aware instantiation and destruction through <see cref="Poolable"/>. Copies are made
    /// inactive and activated through <see cref="Initializer"/> once placed.
    /// </summary>
    public static class GameObjectHelper
    {
        public static GameObject Instantiate(GameObject original, Transform parent = null, Vector3? localPosition = null,
            Quaternion? rotation = null, Vector3? localScale = null, string name = null,
            ActivationType activation = ActivationType.KeepPrefabState)
        {
            // The original's own active flag, restored after copying and used to choose whether
            // the copy is activated.
            var wasActive = original.activeSelf;
            GameObject go;
            // A copy of an inactive object starts inactive, so Unity holds back its components'
            // Awake and OnEnable until the copy is activated.
            original.SetActive(false);
            try
            {
                go = Poolable.Instantiate(original);
            }
            finally
            {
                // Runs even when copying throws, so the original never stays deactivated.
                original.SetActive(wasActive);
            }

            var transform = go.transform;
            // With worldPositionStays false, the local values below apply in the parent's space,
            // or at the scene root when the parent is null.
            transform.SetParent(parent, false);
            // A null argument copies the original's value; for example, an original at local (1,
            // 2, 0) puts the copy at (1, 2, 0) under the new parent.
            transform.localPosition = localPosition ?? original.transform.localPosition;
            transform.localRotation = rotation ?? original.transform.localRotation;
            transform.localScale = localScale ?? original.transform.localScale;
            go.name = name ?? original.name;

            // An inactive original with KeepPrefabState leaves the copy inactive; any other
            // activation type, or an active original, requests activation.
            if (wasActive || activation != ActivationType.KeepPrefabState)
            {
                Initializer.ActivateOnUnlock(go);
            }
            return go;
        }

        public static GameObject InstantiateWithRectTransform(GameObject original, Transform parent, Vector2 pivot,
            Vector2 anchorMin, Vector2 anchorMax, Vector2 anchoredPosition, Vector2 sizeDelta, Quaternion? rotation = null,
            Vector3? localScale = null, string name = null, ActivationType activation = ActivationType.KeepPrefabState)
        {
            // The using block releases the lock at the end, even when an exception is thrown.
            using (Initializer.Lock())
            {
                var go = Instantiate(original, parent, null, rotation, localScale, name, activation);
                // For a plain Transform, the cast gives null, the rect arguments are ignored, and
                // the copy is returned as placed.
                var rectTransform = go.transform as RectTransform;
                if (rectTransform != null)
                {
                    rectTransform.pivot = pivot;
                    rectTransform.anchorMin = anchorMin;
                    rectTransform.anchorMax = anchorMax;
                    rectTransform.anchoredPosition = anchoredPosition;
                    rectTransform.sizeDelta = sizeDelta;
                }
                return go;
            }
        }

        /// <summary>
        /// Detaches the object at once and releases it on the next dependency synchronization.
        /// False when there was nothing to destroy, so the object is still where it was.
        /// </summary>
        public static bool Destroy(GameObject go)
        {
            if (go == null) return false;
            go.transform.SetParent(null);
            Poolable.Destroy(go);
            return true;
        }

        public static void DestroyImmediate(GameObject go)
        {
            // Unlike Destroy, this has no null check and no detaching.
            Poolable.DestroyImmediate(go);
        }
    }
}
