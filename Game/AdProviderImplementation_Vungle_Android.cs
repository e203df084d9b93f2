/*
 * Android variant that inherits all Vungle ad handling unchanged.
 */
using UnityEngine;

public class AdProviderImplementation_Vungle_Android : AdProviderImplementation_Vungle 
{
}
