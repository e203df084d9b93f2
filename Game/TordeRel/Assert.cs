using UnityEngine;

namespace TordeRel
{
    public static class Assert
    {
        // A failed assertion is logged as an error; the caller goes on.
        public static void IsTrue(bool condition)
        {
            if (!condition)
            {
                Debug.LogError("Assertion failed");
            }
        }
    }
}
