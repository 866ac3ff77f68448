// Stand-in for Voxeland5.Voxeland, the voxel terrain: keeps the list of cameras the terrain is drawn for.
using System.Collections.Generic;
using UnityEngine;

namespace Voxeland5
{
    public class Voxeland : MonoBehaviour
    {
        public static List<Camera> activeCameras = new List<Camera>();
    }
}
