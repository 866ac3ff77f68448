/*
 * Carries the data for one hologram preview: builder and grid info, the target machine, an erase
 * flag, a typed data holder, render matrices and a position.
 */
using UnityEngine;

public class StreamedHologramData
{
    public enum MaterialType
    {
        Build,
        Error,
        Erase,
        DepthMask,
        InvalidDepthMask
    }

    public BuilderInfo builderInfo;
    public GridInfo gridInfo;
    public GenericMachineInstanceRef machineRef;
    public bool isErase;
    public StreamedDataHolder streamedData = new StreamedDataHolder();
    public HologramPreview genericHologramRef;
    public GpuiTransform curGpuiTransform;
    public Vector3 position;
    public HologramMatrix bodyMatrix;
    public HologramMatrix startPlugMatrix;
    public HologramMatrix endPlugMatrix;
    public Matrix4x4[] worldMatrices;

    /// <summary>
    /// Shifts the position by the offset each time it is called, so two calls with (1,0,0) move it
    /// 2 units along x.
    /// </summary>
    public void AddPos(Vector3 offset)
    {
        position += offset;
    }
}
