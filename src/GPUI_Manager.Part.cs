/*
 * Part of GPUI_Manager: a -1 unassigned-index sentinel and a pooled Vector4 array that starts
 * empty.
 */
using UnityEngine;

public partial class GPUI_Manager
{
    public const int INDEX_UNASSIGNED = -1;

    public struct PooledFloatData
    {
        public Vector4 floatData;
    }

    public PooledFloatData[] pooledData = new PooledFloatData[0];
}
