// Stand-in for the package's LeaningAnimator: procedural body leaning on a character; plain.
using UnityEngine;

namespace BELRORASpace
{
    public class LeaningAnimator : MonoBehaviour
    {
    }
}
