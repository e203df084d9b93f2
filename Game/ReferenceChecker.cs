using UnityEngine;

/// <summary>
/// Reports references that the scene data left empty.
/// </summary>
public static class ReferenceChecker
{
    public static void Check(GameObject context, Object reference)
    {
        if (reference == null)
        {
            Debug.LogError(context.name + ": a reference is not set");
        }
    }
}
