/*
 * Groups the native arrays used for matrix streaming: world, dynamic-local and static-local
 * matrices, extra float4 data, collider visibility flags and per-machine float data, plus two
 * counts.
 */
using Unity.Collections;
using Unity.Mathematics;

public struct StreamedMatrixData
{
    public struct VisData
    {
        public NativeArray<bool> colliderVisibilities;
    }

    public struct DynamicMachineData
    {
        public NativeArray<float4> floatData;
    }

    public NativeArray<float4x4> worldMatrices;
    public NativeArray<float4x4> localDynamicMatrices;
    public NativeArray<float4x4> localStaticMatrices;
    public NativeArray<float4> extendoData;
    public VisData visData;
    public DynamicMachineData dynamicMachineData;
    public int num;
    public int numToIterate;
}
