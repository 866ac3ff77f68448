// Stand-in for UnityEngine.Random: a seedable, deterministic pseudo-random source.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Seed 0 repeats the same sequence on every run until InitState is called, while Unity
        /// seeds randomly at startup.
        /// </summary>
        static System.Random source = new System.Random(0);

        public static void InitState(int seed) => source = new System.Random(seed);

        static float Next01() => (float)source.NextDouble();

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : source.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + Next01() * (maxInclusive - minInclusive);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (point.sqrMagnitude > 1f);
                return point;
            }
        }
    }
}
