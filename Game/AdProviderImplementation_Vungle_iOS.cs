/*
 * iOS variant that inherits all Vungle ad handling unchanged.
 */
using UnityEngine;

public class AdProviderImplementation_Vungle_iOS : AdProviderImplementation_Vungle 
{
}
