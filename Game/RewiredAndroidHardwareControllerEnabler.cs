using UnityEngine;

/// <summary>
/// Empty component that has no effect when attached.
/// </summary>
public class RewiredAndroidHardwareControllerEnabler : MonoBehaviour
{
    
}
