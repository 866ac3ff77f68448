// Stand-in for UnityEngine.Time: clocks that the frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; internal set; }

        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            deltaTime = seconds;
            time += seconds;
        }
    }
}
