// Stand-in for UnityEngine's Time (Unity can't run here): every frame is a fixed step of 1/45 s (timeScale applies).
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The fixed length of one frame, in real seconds.</summary>
        internal const float FrameStep = 1f / 45f;

        private static double scaledTime;
        private static double realTime;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get { return (float)scaledTime; } }
        public static float realtimeSinceStartup { get { return (float)realTime; } }
        public static int frameCount { get; private set; }

        /// <summary>Scaled time as a double, for coroutine waits that must not drift.</summary>
        internal static double preciseTime { get { return scaledTime; } }

        /// <summary>Called by the frame loop at the start of each frame.</summary>
        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameStep * timeScale;
            scaledTime += (double)FrameStep * timeScale;
            realTime += FrameStep;
        }
    }
}
