/*
 * Defines the beacon machine type, a minimal machine whose build, deconstruct and stream-in hooks
 * all defer to the base definition.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using RFLib.Mathematics;

public class BeaconDefinition : MachineDefinition<BeaconInstance, BeaconDefinition>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        // The type comes from a default-valued instance.
        BeaconInstance tmp = default;
        return tmp.GetMachineType();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref BeaconInstance newInstance)
    {
        // Only the grid active flag is reset; no definition reference or other state is set here.
        newInstance.gridInfo.isActive = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(MachineInstanceRef<BeaconInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        base.OnBuild(instRef, saveData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDeconstruct(ref BeaconInstance erasedInstance)
    {
        base.OnDeconstruct(ref erasedInstance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStreamIn(ref StreamedMachineData<BeaconInstance, BeaconDefinition> streamedData, ref BeaconInstance inst)
    {
        base.OnStreamIn(ref streamedData, ref inst);
    }
}
