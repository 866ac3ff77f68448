/*
 * Serializable GPU-instancing data for each conveyor definition: elongation data, machine info, a
 * counter of local matrix loads, and separate dynamic and static instance data.
 */
using System;
using UnityEngine;

[Serializable]
public class ConveyorGpuiData
{
    [Serializable]
    public struct ElongationUpdateData
    {
        public Mesh myMesh;
        public float[] dynamicElongations;
    }

    public class CachedManager
    {
        public int localMatrixLoads;

        public void LoadLocalMatricesFromBufferOnCpu()
        {
            // Only counts calls; no buffer is read here.
            localMatrixLoads++;
        }
    }

    /// <summary>
    /// Starts with one elongation slot rather than an empty array.
    /// </summary>
    public ElongationUpdateData dynamicMachineElongationUpdateData = new ElongationUpdateData { dynamicElongations = new float[1] };
    public int[] dynamicMachineInfo = new int[0];
    public CachedManager cachedManager = new CachedManager();
    public GPUI_Manager.DataForGPUI DynamicData = new GPUI_Manager.DataForGPUI();
    public GPUI_Manager.DataForGPUI StaticData = new GPUI_Manager.DataForGPUI();
}
