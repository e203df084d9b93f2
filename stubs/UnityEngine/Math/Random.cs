// Part of the Unity engine stand-in: Random (backed by System.Random).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        // Uniform in [0, 1], both ends inclusive, as Unity documents.
        public static float value { get { return s_Rng.Next(0, 0x1000001) / 16777216f; } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return s_Rng.Next(minInclusive, maxExclusive);
            return (int)s_Rng.NextInt64(maxExclusive + 1L, minInclusive + 1L);
        }
    }
}
