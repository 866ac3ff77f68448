// Stand-in for UnityEngine.Time: clocks that the frame loop advances.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double now;
        static float levelLoadTime;

        /// <summary>
        /// There is no timeScale here, so time equals unscaledTime and deltaTime equals
        /// unscaledDeltaTime.
        /// </summary>
        public static float time => (float)now;

        public static float deltaTime { get; private set; }

        public static float unscaledTime => (float)now;

        public static double unscaledTimeAsDouble => now;

        public static float unscaledDeltaTime => deltaTime;

        public static float timeSinceLevelLoad => time - levelLoadTime;

        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; internal set; }

        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            deltaTime = seconds;
            now += seconds;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = time;
        }
    }
}
