// Part of the Unity engine stand-in: Screen (size and safe area set through Host; the safe area is the whole screen unless set).
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, LandscapeLeft = 3, Landscape = 3 }

    public static class Screen
    {
        internal static int s_Width = 1280, s_Height = 720;
        static ScreenOrientation? s_Orientation;
        internal static Rect? s_SafeArea;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return 96f; } }
        public static Rect safeArea { get { return s_SafeArea ?? new Rect(0f, 0f, s_Width, s_Height); } }
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
        public static ScreenOrientation orientation
        {
            get { return s_Orientation ?? (s_Width >= s_Height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait); }
            set { s_Orientation = value; }
        }

        internal static void Reset()
        {
            s_Width = 1280; s_Height = 720; s_Orientation = null; s_SafeArea = null;
        }
    }
}
