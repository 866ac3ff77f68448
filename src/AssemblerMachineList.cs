/*
 * Machine list created by AssemblerDefinition.GenerateMachineList; its GPU instancing matrix
 * update adds nothing to the base list's behaviour.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using static GPUI_Manager;

public class AssemblerMachineList : MachineInstanceList<AssemblerInstance, AssemblerDefinition>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateGpuiFunctionWorldMatrices(ref AssemblerInstance curInst, ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> visData, GPUI_Manager gpuiMan, MachineGpuiUpdateType updateMode, System.Span<Matrix4x4> worldMatrices)
    {
        base.UpdateGpuiFunctionWorldMatrices(ref curInst, ref visData, gpuiMan, updateMode, worldMatrices);
    }
}
