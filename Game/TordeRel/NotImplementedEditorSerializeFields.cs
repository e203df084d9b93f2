using UnityEngine;
using UnityEditor;

/// <summary>
/// Empty classes for classes/fields that were serialized in
/// the editor but are not included in the codebase. How did
/// that happen?!?
/// </summary>
namespace TordeRel
{
    /// <summary>
    /// Empty placeholder types so existing serialized references still resolve to a type.
    /// </summary>
    public class ActiveElement : MonoBehaviour
    {
    }

    public class InactiveElement : MonoBehaviour
    {
    }
}
