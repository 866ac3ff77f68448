/*
 * Parallel job that writes one world matrix per belt from the belt's grid origin and rotation plus
 * an optional mover offset.
 */
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

public struct ConveyorDynamicWorldUpdate : IJobParallelFor
{
    public ConveyorInstance[] hubConnsToBelts;
    public NativeArray<float4x4> localDynamicMatrices;
    public NativeArray<float4> moverOffsets;
    public NativeArray<float4x4> worldMatrices;
    public NativeArray<bool> colliderVisibilities;
    public ConveyorMachineList visData;

    public void Execute(int index)
    {
        // Indices past the matrix or belt arrays, or a null belt array, are skipped, so the job
        // can be scheduled over a larger count.
        if (index >= worldMatrices.Length || hubConnsToBelts == null || index >= hubConnsToBelts.Length)
            return;
        ConveyorInstance belt = hubConnsToBelts[index];
        // A missing offset defaults to zero; only the xyz part of the float4 is used.
        Vector3 offset = index < moverOffsets.Length ? new Vector3(moverOffsets[index].x, moverOffsets[index].y, moverOffsets[index].z) : Vector3.zero;
        worldMatrices[index] = Matrix4x4.TRS(belt.gridInfo.originGridCoord + offset, belt.gridInfo.rotation, Vector3.one);
    }
}
