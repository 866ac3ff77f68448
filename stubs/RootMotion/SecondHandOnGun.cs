// Stand-in for RootMotion.Demos.SecondHandOnGun, which keeps the off hand on a held gun: plain component.
using UnityEngine;

namespace RootMotion.Demos
{
    public class SecondHandOnGun : MonoBehaviour
    {
    }
}
