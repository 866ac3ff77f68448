// Stand-in for Voxeland5.VoxHiddenSimple: freezes the voxel chunks a camera sees; keeps whether freezing is running.
using UnityEngine;

namespace Voxeland5
{
    public class VoxHiddenSimple : MonoBehaviour
    {
        public bool isFreezing { get; private set; }

        public void TryRestartFreezing()
        {
            isFreezing = true;
        }
    }
}
