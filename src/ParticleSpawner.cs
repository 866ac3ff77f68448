/*
 * Creates a named GameObject at a position with a new, playing ParticleSystem and returns it to
 * the caller.
 */
using UnityEngine;

public static class ParticleSpawner
{
    public static GameObject SpawnParticles(string effectName, Vector3 position)
    {
        GameObject effect = new GameObject(effectName);
        effect.transform.position = position;
        effect.AddComponent<ParticleSystem>().Play();
        return effect;
    }
}
