// Stand-in for the package's MinMax: an inclusive integer range that picks random values.
using System;

namespace BELRORASpace.Generating
{
    [Serializable]
    public struct MinMax
    {
        public int Min;
        public int Max;

        public MinMax(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int GetRandomValue() => UnityEngine.Random.Range(Min, Max + 1);
    }
}
