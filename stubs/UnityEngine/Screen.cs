// Stand-in for UnityEngine (Unity engine): Screen, a fixed portrait phone screen the host may resize.
namespace UnityEngine
{
    public static class Screen
    {
        internal const int DefaultWidth = 720;
        internal const int DefaultHeight = 1280;

        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>Sets the screen size in pixels (the host's way to pick another device).</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Takes effect at once in this stub, whereas Unity switches the resolution only after
            // the current frame has finished.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(DefaultWidth, DefaultHeight, true);
            orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = false;
            autorotateToLandscapeLeft = false;
            autorotateToLandscapeRight = false;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always true in this stub, whatever the machine; Unity reports whether the device really
        /// has an accelerometer.
        /// </summary>
        public static bool supportsAccelerometer { get { return true; } }
    }
}
