/*
 * Extension method that walks upward from the object's parent, never the object itself, and
 * returns the first component of type T it finds, or null if there is none.
 */
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// Obsolote helper methods
    /// </summary>
    public static class ObsoleteGameObjectHelper
    {
        public static T FindFirstInAncestors<T>(this GameObject gameObject)
            where T : Component
        {
            T result = null;

            for (Transform ancestor = gameObject.transform.parent; ancestor != null; ancestor = ancestor.parent)
            {
                result = (T)ancestor.GetComponent(typeof(T));

                TordeRel.Assert.IsTrue(!ReferenceEquals(result, gameObject));

                // Stops at the nearest match, so components further up the hierarchy are never
                // reached.
                if (!ReferenceEquals(result, null))
                {
                    break;
                }
            }

            return result;
        }
    }
}
