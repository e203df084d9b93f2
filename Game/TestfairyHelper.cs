/*
 * Always reports the SDK as absent, since the check returns a constant false.
 */
using UnityEngine;

public static class TestfairyHelper
{
    public static bool IsTestfairySDKPresent()
    {
        return false;
    }
}
