// Stand-in for the package's SimplePerlin3D: smooth 3D lattice noise in the range -1 to 1.
using System;

namespace BELRORASpace.Generating
{
    public static class SimplePerlin3D
    {
        static readonly int[] permutation = BuildPermutation();

        public static float Perlin(float x, float y, float z)
        {
            double fx = Math.Floor(x);
            double fy = Math.Floor(y);
            double fz = Math.Floor(z);
            int X = (int)((long)fx & 255);
            int Y = (int)((long)fy & 255);
            int Z = (int)((long)fz & 255);
            float u = Fade((float)(x - fx));
            float v = Fade((float)(y - fy));
            float w = Fade((float)(z - fz));
            float bottom = Lerp(v, Lerp(u, Corner(X, Y, Z), Corner(X + 1, Y, Z)), Lerp(u, Corner(X, Y + 1, Z), Corner(X + 1, Y + 1, Z)));
            float top = Lerp(v, Lerp(u, Corner(X, Y, Z + 1), Corner(X + 1, Y, Z + 1)), Lerp(u, Corner(X, Y + 1, Z + 1), Corner(X + 1, Y + 1, Z + 1)));
            return Lerp(w, bottom, top);
        }

        static float Corner(int x, int y, int z) => permutation[permutation[permutation[x] + y] + z] / 127.5f - 1f;

        static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

        static float Lerp(float t, float a, float b) => a + t * (b - a);

        static int[] BuildPermutation()
        {
            int[] table = new int[512];
            System.Random random = new System.Random(0);
            for (int i = 0; i < 256; i++)
            {
                table[i] = i;
            }
            for (int i = 255; i > 0; i--)
            {
                int j = random.Next(i + 1);
                int swap = table[i];
                table[i] = table[j];
                table[j] = swap;
            }
            Array.Copy(table, 0, table, 256, 256);
            return table;
        }
    }
}
