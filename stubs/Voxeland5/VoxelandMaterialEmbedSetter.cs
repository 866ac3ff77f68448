// Stand-in for Voxeland5.VoxelandMaterialEmbedSetter: keeps the block colouring and preview materials set on the terrain.
using UnityEngine;

namespace Voxeland5
{
    public class VoxelandMaterialEmbedSetter : MonoBehaviour
    {
        public Material blockColoringMat;
        public Material previewMat;
    }
}
