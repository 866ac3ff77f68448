/*
 * A parallel job that copies the fourth column (c3) of each world matrix into extendoData at the
 * same index, skipping indices beyond either array.
 */
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;

public struct CopyGpuiMatrixData : IJobParallelFor
{
    public NativeArray<float4x4> worldMatrices;
    public NativeArray<float4> extendoData;

    public void Execute(int index)
    {
        if (index >= extendoData.Length || index >= worldMatrices.Length)
            return;
        extendoData[index] = worldMatrices[index].c3;
    }
}
