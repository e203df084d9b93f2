using System;
using UnityEngine;

namespace TordeRel
{
    public static class HierarchyTraverser
    {
        /// <summary>
        /// Visits the root and then each of its descendants, depth first.
        /// </summary>
        public static void Traverse(GameObject root, Action<GameObject> visit)
        {
            visit(root);
            foreach (Transform child in root.transform)
            {
                Traverse(child.gameObject, visit);
            }
        }
    }
}
