/*
 * Fills a Width × YLevels × Depth grid of booleans from 3D Perlin noise seeded by the planner's
 * current seed, then turns it into a field with CheckerField3D.BoolArray. The local function
 * BoolArr first draws a random scale factor. It then tries up to eight sampling offsets and keeps
 * the first pass that leaves any cell set. Each pass fills the Y levels in parallel. A cell is set
 * when any of three axis-swapped noise samples reaches PerlinScale × 0.1, or when all three
 * samples are positive.
 */
using BELRORASpace.Generating.Checker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace BELRORASpace.Generating.Planning.GeneratingLogics
{
    public class SG_PerlinNoiseGenerating : ShapeGeneratorBase
    {
        public override string TitleName() { return "Perlin noise generating"; }

        public int Width = 3;
        public int YLevels = 1;
        public int Depth = 3;

        public float PerlinScale = 10f;

        public override CheckerField3D GetChecker(FieldPlanner planner)
        {
            // BoolArr is a local function declared below; it runs here, before the checker is
            // returned.
            CheckerField3D VoronoiChecker = CheckerField3D.BoolArray(BoolArr().ToArray(), Width, YLevels, Depth);
            BoolArray BoolArr()
            {
                int width = Width;
                int levels = YLevels;
                int depth = Depth;
                // A flat array sized width × levels × depth, read and written through [x, y, z].
                BoolArray arr = new BoolArray(width * levels * depth);

                // Seeded before the scale is drawn, so the same seed gives the same grid
                UnityEngine.Random.InitState(planner.CurrentSeed);
                // Each axis step is 1 / size times a factor in [1, 6); for example Width 4 and
                // factor 2 give an x step of 0.5, before perlinScale multiplies it.
                Vector3 scaling = new Vector3(1f / width, 1f / levels, 1f / depth) * UnityEngine.Random.Range(1f, 6f);
                float perlinScale = PerlinScale;

                // Added to the seed on each retry and raised by 5 after every pass, so each of the
                // eight passes draws its offset from a different seed.
                int overflow = 99;
                for (int i = 0; i < 8; i++)
                {
                    // A pass runs only while no cell is set; the first pass that sets any cell
                    // ends the loop.
                    if (arr.AnyBall == false)
                    {
                        UnityEngine.Random.InitState(planner.CurrentSeed + overflow);
                        // A random integer offset in [-1000, 1000) moves sampling to another noise
                        // region.
                        Vector3 randomPosition = Vector3.one * UnityEngine.Random.Range(-1000, 1000);

                        // Each parallel iteration owns one y level and writes only cells with that
                        // y.
                        Parallel.For(0, levels,
                        (y) =>
                        {
                            for (int x = 0; x < width; x++)
                            for (int z = 0; z < depth; z++)
                            {
                                Vector3 pos = new Vector3(randomPosition.x + x * scaling.x, randomPosition.y + y * scaling.y, randomPosition.z + z * scaling.z);
                                pos *= perlinScale;
                                float noise1 = SimplePerlin3D.Perlin(pos.x, pos.y, pos.z);

                                // The threshold grows with PerlinScale: at the default of 10 it is
                                // 1.0.
                                if (noise1 >= PerlinScale * 0.1f)
                                {
                                    arr[x, y, z] = true;
                                    continue;
                                }

                                // The second sample swaps the x and y components of the offset and
                                // scale, so the same cell reads a different noise point.
                                pos = new Vector3(randomPosition.y + x * scaling.y, randomPosition.x + y * scaling.x, randomPosition.z + z * scaling.z);
                                pos *= perlinScale;
                                float noise2 = SimplePerlin3D.Perlin(pos.x, pos.y, pos.z);

                                if (noise2 >= PerlinScale * 0.1f)
                                {
                                    arr[x, y, z] = true;
                                    continue;
                                }

                                // The third sample rotates the offset components again, pairing
                                // them with the unswapped scale.
                                pos = new Vector3(randomPosition.y + x * scaling.x, randomPosition.z + y * scaling.y, randomPosition.x + z * scaling.z);
                                pos *= perlinScale;
                                float noise3 = SimplePerlin3D.Perlin(pos.x, pos.y, pos.z);

                                if (noise3 >= PerlinScale * 0.1f)
                                {
                                    arr[x, y, z] = true;
                                    continue;
                                }

                                // Cells that miss all three thresholds are set only if every
                                // sample is positive. Otherwise they are cleared explicitly, which
                                // also overwrites values left by an earlier pass.
                                if (noise1 > .0f && noise2 > .0f && noise3 > .0f)
                                {
                                    arr[x, y, z] = true;
                                }
                                else arr[x, y, z] = false;
                            }
                        });
                        overflow += 5;
                    }
                    else break;
                }

                return arr;
            }

            // If none of the eight passes set a cell, the returned field comes from an all-false
            // grid.
            return VoronoiChecker;
        }
    }
}
