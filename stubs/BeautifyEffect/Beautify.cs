// Stand-in for BeautifyEffect.Beautify, a camera image effect: plain component.
using UnityEngine;

namespace BeautifyEffect
{
    public class Beautify : MonoBehaviour
    {
    }
}
