/*
 * Adds helpers to Transform for toggling the active state of children and getting a child by
 * index.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void SetChildrenActive(this Transform transform, bool isActive)
    {
        if(transform == null)
        {
            return;
        }

        // Only direct children are toggled; grandchildren follow through Unity's hierarchy
        // activation. A null transform does nothing.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child == null)
                continue;
            
            child.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// The child at index, as Transform.GetChild gives it.
    /// </summary>
    public static Transform GetChildAt(this Transform transform, int index)
    {
        return transform.GetChild(index);
    }
}
