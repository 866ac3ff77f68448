// Stand-in for the Voxeland5 chunk grid: the terrain chunks and the collider each one holds.
using System.Collections.Generic;
using UnityEngine;

namespace Voxeland5
{
    public class Chunk
    {
        public Collider collider;
    }

    public class ChunkGrid
    {
        public List<Chunk> list = new List<Chunk>();
    }
}
