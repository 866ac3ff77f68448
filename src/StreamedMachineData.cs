/*
 * Per-machine streaming record for one typed machine instance. It holds the definition, the rig
 * and visual objects, material and matrix arrays, grid placement and three untyped state slots
 * that the generic Init methods fill. The interface members forward to these fields: hasVisuals
 * depends on rigGO being assigned, and dynamicLocalMatrices exposes localDynamicMatrices as a
 * span. Because this is a struct, the setters and Init methods change only the copy they are
 * called on.
 */
using System;
using UnityEngine;

public partial struct StreamedMachineData<T, V> : ITypedStreamedMachineInstance<T, V> where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
{
    public struct FrameSavedData
    {
        public bool machineActive;
        public float machineProgress;
    }

    public V definition;
    public GenericMachineInstanceRef _instanceRef;
    public MachineVisuals<T, V> visuals;
    public GameObject rigGO;
    public GameObject[] visualGOs;
    public GpuiPrefabSettings[] materialList;
    public MaterialPropertyBlock propBlock;
    public FrameSavedData frameSavedData;
    public Matrix4x4[] localDynamicMatrices;
    public int firstDynamicMatrixIndex;
    public GridInfo gridInfo;
    public Vector3 translation;
    public Quaternion rotation;
    public bool isPlayingAudio;
    public object state;
    public object subsequentFrameState;
    public object replaceState;
    public GpuiTransform curGpuiTransform;
    public int materialIndex;
    public MachineGroupStreamedData machineGroupStreamedData;
    public CullRendererRef cullRendererRef;
    public Matrix4x4[] localMatrices;
    public MeshInstanceUse[] instanceInUse;
    public CableVisualData visDataB;
    public Matrix4x4[] worldMatrices;
    public Vector3 bodyMatrix;
    public Vector3 cableMatrix;
    public Vector3 startPlugMatrix;
    public Vector3 endPlugMatrix;

    /// <summary>
    /// Reads the variation index from the stored copy of gridInfo, so the value changes only when
    /// gridInfo is reassigned.
    /// </summary>
    public int CurrentVariant => gridInfo.variationIndex;

    public void SetMaterialIndex(int index)
    {
        materialIndex = index;
    }

    /// <summary>
    /// True only once a rig object is assigned; Unity's overloaded null check also treats a
    /// destroyed rig as absent.
    /// </summary>
    public bool hasVisuals => rigGO != null;

    V ITypedStreamedMachineInstance<T, V>.definition => definition;

    public GameObject rigObject => rigGO;

    public GenericMachineInstanceRef instanceRef => _instanceRef;

    /// <summary>
    /// Converts the array to a span over the same storage, so writes through the span land in
    /// localDynamicMatrices; a null array gives an empty span.
    /// </summary>
    public Span<Matrix4x4> dynamicLocalMatrices => localDynamicMatrices;

    /// <summary>
    /// Stores the value as object, boxing value types; S is not recorded, so readers must cast back
    /// to the same type.
    /// </summary>
    public void InitState<S>(S initialState)
    {
        state = initialState;
    }

    public void InitSubsequentFrameStreamingData<S>(S initialState)
    {
        subsequentFrameState = initialState;
    }

    public void InitReplaceStreamingData<S>(S initialState)
    {
        replaceState = initialState;
    }
}
