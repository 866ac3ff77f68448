// Stand-in for UnityEngine.Random: a seeded pseudo-random source.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random source = new System.Random(0);

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : source.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)source.NextDouble() * (maxInclusive - minInclusive);
    }
}
