using UnityEngine;
using TordeRel;

/// <summary>
/// Selected rewired button binding.
/// 
/// The button which is currently selected in the UI can be found via this binding,
/// to check against.
/// </summary>
public class SelectedRewiredButtonBinding : RootBinding<RewiredButton>
{

    /// <summary>
    /// Clears a binding whose button was destroyed, so listeners see it unbound instead of bound to
    /// a missing object.
    /// </summary>
    void Update()
    {
        if (IsBound && Data == null)
        {
            SetImmediate(null);
        }
    }
}
