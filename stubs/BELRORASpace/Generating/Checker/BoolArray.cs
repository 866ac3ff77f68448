// Stand-in for the package's BoolArray: thread-safe on/off flags per grid cell, read back as a 3D array.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BELRORASpace.Generating.Checker
{
    public class BoolArray
    {
        readonly ConcurrentDictionary<Vector3Int, bool> flags;

        public BoolArray(int capacity)
        {
            flags = new ConcurrentDictionary<Vector3Int, bool>(Environment.ProcessorCount, Math.Max(1, capacity));
        }

        public bool this[int x, int y, int z]
        {
            set => flags[new Vector3Int(x, y, z)] = value;
        }

        public bool AnyBall
        {
            get
            {
                foreach (bool on in flags.Values)
                {
                    if (on)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool[,,] ToArray()
        {
            Vector3Int size = Vector3Int.zero;
            foreach (Vector3Int cell in flags.Keys)
            {
                size = new Vector3Int(Math.Max(size.x, cell.x + 1), Math.Max(size.y, cell.y + 1), Math.Max(size.z, cell.z + 1));
            }
            bool[,,] array = new bool[size.x, size.y, size.z];
            foreach (var pair in flags)
            {
                if (pair.Key.x >= 0 && pair.Key.y >= 0 && pair.Key.z >= 0)
                {
                    array[pair.Key.x, pair.Key.y, pair.Key.z] = pair.Value;
                }
            }
            return array;
        }
    }
}
