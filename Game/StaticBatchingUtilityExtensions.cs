using System.Collections.Generic;
using UnityEngine;

public static class StaticBatchingUtilityExtensions
{
    /// <summary>
    /// Combines entire scene or only objects with given tag.
    /// </summary>
    /// <param name="withTag"> only objects with this tag will be combined. can be null.</param>
    public static void CombineEntireScene(string withTag = null)
    {
        // Used only to log how long the combine took.
        double timestamp = Time.realtimeSinceStartup;

        // how does this behave with objects marked as "don't combine"?

        // this is probably faster than iterating over objects
        GameObject[] objects;
        // Without a tag, every active object with a MeshRenderer is combined. With a tag, objects
        // are found by tag, and this throws if the tag is not defined.
        if (string.IsNullOrEmpty(withTag))
        {
            var meshRenderers = (UnityEngine.MeshRenderer[])Object.FindObjectsOfType(typeof(UnityEngine.MeshRenderer));
            objects = new GameObject[meshRenderers.Length];
            for (int i = 0; i < objects.Length; i++)
                objects[i] = meshRenderers[i].gameObject;
        }
        else
        {
            objects = GameObject.FindGameObjectsWithTag(withTag);
        }

        // Combined objects are grouped under a new root each call, so repeated calls create more
        // roots.
        var root = new GameObject("static_mesh_root");
        StaticBatchingUtility.Combine(objects, root);

        var duration = (float)(Time.realtimeSinceStartup - timestamp);
        Debug.Log("combined " + objects.Length + " meshes in " + duration + " seconds");
    }

    /// <summary>
    /// USE WITH CAUTION! meshes might get placed in wrong position.
    /// </summary>
    public static void CombineAllLighmappedObjects()
    {
        double timestamp = Time.realtimeSinceStartup;

        var meshRenderers = (UnityEngine.MeshRenderer[])Object.FindObjectsOfType(typeof(UnityEngine.MeshRenderer));
        var list = new List<GameObject>();
        foreach (var meshRenderer in meshRenderers)
            if (meshRenderer.lightmapIndex >= 0 && meshRenderer.lightmapIndex <= 253)
                list.Add(meshRenderer.gameObject);

        var root = new GameObject("static_mesh_root");
        StaticBatchingUtility.Combine(list.ToArray(), root);

        var duration = (float)(Time.realtimeSinceStartup - timestamp);
        Debug.Log("combined " + list.Count + " lightmapped meshes in " + duration + " seconds");
    }
}
