// Stand-in for UL_FastGI, a light's fast global illumination: keeps the layers that obstruct it.
using UnityEngine;

public class UL_FastGI : MonoBehaviour
{
    public int obstructionLayerMask = -1;
}
