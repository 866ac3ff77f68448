/*
 * Mirror network message that requests a particle effect of a given type for a machine id, with a
 * rotation.
 */
using Mirror;
using UnityEngine;

public struct InstantiateParticleEffectMessage : NetworkMessage
{
	public ParticleEffectType effectType;
	public uint machineId;
	public Quaternion rotation;

	public InstantiateParticleEffectMessage(ParticleEffectType effectType, uint machineId, Quaternion rotation)
	{
		this.effectType = effectType;
		this.machineId = machineId;
		this.rotation = rotation;
	}
}
