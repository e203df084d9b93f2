/*
 * Returns screen height over 1024: 768 pixels gives 0.75.
 */
using UnityEngine;

public static class StuntsScreen
{
    public static float GetXFactor()
    {
        return Screen.height / 1024.0f;
    }
}
