using UnityEngine;

/// <summary>
/// Helpers for a branch of the GUI.
/// </summary>
public static class Widget
{
    /// <summary>
    /// Shows or hides the branch with all that is in it.
    /// </summary>
    public static void SetEnabledBranchAll(Transform branch, bool enabled)
    {
        branch.gameObject.SetActive(enabled);
    }
}
