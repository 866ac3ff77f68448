/*
 * Base component for a machine's visuals, generic over an instance struct and its definition type.
 * It holds audio sources and a reference back to the machine instance, and it resolves the
 * definition through that reference. Subclasses override the hooks for per-frame visuals, hologram
 * data and cleanup; the base versions do nothing, destroy only this component, or copy plain
 * fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MachineVisuals<T, V> : MonoBehaviour where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
{
    public MachineFMODSource[] audioSources;
    public FMODAudioSource idleAudio;
    public List<FMODAudioSource> loopingAudioSources;
    public GenericMachineInstanceRef instanceRef;

    public virtual void CopyAudio(ref MachineFMODSource[] audioSources)
    {
        // Clone gives this component its own array object, so later changes to the caller's array
        // do not reach it; null becomes an empty array.
        this.audioSources = audioSources == null ? new MachineFMODSource[0] : (MachineFMODSource[])audioSources.Clone();
    }

    public virtual void HandleCleanup()
    {
        Destroy(this);
    }

    /// <summary>
    /// Null when the reference is invalid or its builder info is not a V.
    /// </summary>
    public V myDef => instanceRef.isValid ? instanceRef.GetBuilderInfo() as V : null;

    public virtual void UpdateVisuals(ref T machineInstance, float dt, Span<Matrix4x4> dynamicLocalMatrices)
    {
    }

    public virtual StreamedHologramData GenerateHologramData(ref StreamedMachineData<T, V> visData)
    {
        return new StreamedHologramData { builderInfo = visData.definition, gridInfo = visData.gridInfo, machineRef = visData._instanceRef };
    }

    public bool IsInteractable(GenericMachineInstanceRef machineRef)
    {
        // Checks the reference passed in, not instanceRef: it must be valid and its grid info
        // active.
        return machineRef.isValid && machineRef.GetGridInfo().isActive;
    }

    public GenericMachineInstanceRef GetSafeVisualInstMachineRef()
    {
        return instanceRef.isValid ? instanceRef : GenericMachineInstanceRef.Null;
    }
}
