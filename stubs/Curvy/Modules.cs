// Stand-in for the Curvy generator modules the game reads: the rasterized path and the volume spots, plain holders of their results.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy.Generator.Modules
{
    public class BuildRasterizedPath : MonoBehaviour
    {
        public CGPath Result { get; set; } = new CGPath();

        public void Refresh()
        {
        }
    }

    public class BuildVolumeSpots : MonoBehaviour
    {
        public Mesh Result { get; set; }

        public List<Vector3> Spots { get; } = new List<Vector3>();
    }
}
