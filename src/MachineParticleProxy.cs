/*
 * Component that only holds a ParticleSystem reference set from outside.
 */
using UnityEngine;

public class MachineParticleProxy : MonoBehaviour
{
    public ParticleSystem particles;
}
