// Stand-in for Rewired.UI.ControlMapper: the remapping screen component; the game only holds a reference to it.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
    }
}
