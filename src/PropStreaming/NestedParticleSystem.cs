/*
 * Empty Unity component in the PropStreaming namespace, with no fields or behaviour.
 */
using UnityEngine;

namespace PropStreaming
{
    public class NestedParticleSystem : MonoBehaviour
    {
    }
}
