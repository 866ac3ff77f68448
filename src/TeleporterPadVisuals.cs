/*
 * Scene-side view of a teleporter pad. It exposes the pad's step colliders and two particle
 * effects to the inspector, and OnTeleportTo replays the arrival effect whenever it is called.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections.Generic;

public class TeleporterPadVisuals : MachineVisuals<TeleporterPadInstance, TeleporterPadDefinition>
{
    public TeleporterPadInstance debugTeleporter;
    [SerializeField]
    public List<Collider> stepColliders;

    [Space(10)]
    [SerializeField]
    public ParticleSystem needPowerEffect;
    [SerializeField]
    public ParticleSystem teleportToEffect;
    public bool needPowerEffectIsPlaying;
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateVisuals(ref TeleporterPadInstance machineInstance, float dt, Span<Matrix4x4> dynamicLocalMatrices)
    {
        
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTeleportTo()
    {
        // Needs teleportToEffect assigned in the inspector, because the effect is started directly
        // with no check.
        teleportToEffect.Play();
    }
}
