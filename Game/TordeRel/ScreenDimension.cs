using UnityEngine;

namespace TordeRel
{
    public static class ScreenDimension
    {
        // Screen.dpi in dots per centimetre; 0 when the screen reports no dpi.
        public static float GetDotsPerCentimeter()
        {
            return Screen.dpi / 2.54f;
        }
    }
}
