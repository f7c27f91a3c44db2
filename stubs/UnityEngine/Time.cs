// Stand-in for UnityEngine (Unity engine): Time, advanced by the stand-in's frame loop (1/60 s a frame).
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame here advances game time by exactly this amount, whereas Unity measures how
        /// long each frame really took.
        /// </summary>
        internal const float FrameLength = 1f / 60f;

        internal static double timeD;
        internal static double unscaledTimeD;
        internal static float fixedDelta = 0.02f;
        static float scale = 1f;

        public static float time { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float fixedDeltaTime
        {
            get { return fixedDelta; }
            set { fixedDelta = value > 0.0001f ? value : 0.0001f; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            timeD = 0;
            unscaledTimeD = 0;
            fixedDelta = 0.02f;
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
