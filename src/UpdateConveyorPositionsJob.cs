/*
 * Parallel job that multiplies each world matrix by its local dynamic matrix in place, skipping
 * indices past either array and ones whose visibility flag is false.
 */
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

public struct UpdateConveyorPositionsJob : IJobParallelFor
{
    public NativeArray<float4x4> localDynamicMatrices;
    public NativeArray<float4x4> worldMatrices;
    public NativeArray<bool> colliderVisibilities;

    public void Execute(int index)
    {
        if (index >= worldMatrices.Length || index >= localDynamicMatrices.Length)
            return;
        // An uncreated or shorter visibility array leaves those indices processed.
        if (colliderVisibilities.IsCreated && index < colliderVisibilities.Length && !colliderVisibilities[index])
            return;
        worldMatrices[index] = (Matrix4x4)worldMatrices[index] * (Matrix4x4)localDynamicMatrices[index];
    }
}
