// Stand-in for the package's FLookAnimator: procedural look-at on a character; plain.
using UnityEngine;

namespace BELRORASpace.FLook
{
    public class FLookAnimator : MonoBehaviour
    {
    }
}
