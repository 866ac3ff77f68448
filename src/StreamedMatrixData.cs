using Unity.Collections;
using Unity.Mathematics;

public struct StreamedMatrixData
{
    public NativeArray<float4x4> worldMatrices;
    public NativeArray<float4x4> localDynamicMatrices;
    public int num;
    public int numToIterate;
}
