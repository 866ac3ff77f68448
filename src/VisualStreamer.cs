/*
 * Switches streamed visuals on and off. The LOD switch activates or deactivates the object when it
 * exists. Particle control plays or stops one particle system on the rig, and does nothing when
 * the rig is missing or the index is out of range.
 */
using UnityEngine;

public static class VisualStreamer
{
    public static void SwitchVisibilityLOD(bool visible, GameObject visualGO)
    {
        if (visualGO != null)
            visualGO.SetActive(visible);
    }

    public static void TryPlayMachineParticle<T, V>(in StreamedMachineData<T, V> streamedData, int particleIndex, bool play) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
    {
        if (streamedData.rigGO == null)
            return;
        // Searches the rig and its children, but finds only active systems, so the index counts
        // among active ones in hierarchy order.
        ParticleSystem[] particles = streamedData.rigGO.GetComponentsInChildren<ParticleSystem>();
        if (particleIndex < 0 || particleIndex >= particles.Length)
            return;
        if (play)
            particles[particleIndex].Play();
        else
            particles[particleIndex].Stop();
    }
}
