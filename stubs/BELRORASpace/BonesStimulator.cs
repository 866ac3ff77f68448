// Stand-in for the package's BonesStimulator: procedural bone motion on a character; plain.
using UnityEngine;

namespace BELRORASpace.BonesStimulation
{
    public class BonesStimulator : MonoBehaviour
    {
    }
}
