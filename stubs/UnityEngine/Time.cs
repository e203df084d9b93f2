// Part of the Unity engine stand-in: Time, a simulated clock advanced by Host.Frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime;
        internal static long s_FixedSteps;
        internal static float s_Delta = 1f / 60f;
        internal static bool s_InFixed;
        static float s_TimeScale = 1f, s_FixedDelta = 0.02f;
        static int s_FrameCount;

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? s_FixedDelta : s_Delta; } }
        public static float fixedTime { get { return (float)s_FixedTime; } }
        /// <summary>
        /// Unity smooths this value over recent frames. Here it equals the last frame's scaled
        /// deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return s_Delta; } }
        /// <summary>
        /// This value advances only by the simulated frame steps passed to Advance, not by
        /// wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static int frameCount { get { return s_FrameCount; } }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = 0; s_FixedSteps = 0; s_FrameCount = 0; s_InFixed = false;
            s_Delta = 1f / 60f; s_TimeScale = 1f; s_FixedDelta = 0.02f;
        }
        internal static void Advance(float dt)
        {
            s_FrameCount++;
            s_Delta = dt * s_TimeScale;
            s_Time += s_Delta;
            s_Unscaled += dt;
        }
        internal static bool NextFixedStep()
        {
            if (s_FixedTime + s_FixedDelta > s_Time + 1e-6) return false;
            s_FixedTime += s_FixedDelta;
            s_FixedSteps++;
            return true;
        }
    }
}
