using System;
using System.Collections.Generic;

using Unity.Collections;
using Unity.Mathematics;

using UnityEngine;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;

using Logging = Logs.Logging;
using ASSERT = Logs.ASSERT;

using Machine = Eco.Shared.Machine;
using GPUInstancer;
using System.Linq;
using MessagePack;
using System.Text.RegularExpressions;

using System.Runtime.CompilerServices;
using Utilities.Profiling;
using System.Diagnostics.CodeAnalysis;

[Serializable]
public class GpuiPrefabSettings
{
    public GPUInstancerPrefab prefab;

    // Transform to check before drawing this mesh
    public Transform refXfm;

    // used by multi-machines
    public int matrixIndex = 0;
    public bool isMultiMachine = false;

    // special case for some vfx that want to stick around after machine is removed
    public Matrix4x4 offsetMatrix;

    // only used for the machine template, but serialized
    public MatrixUpdateMode useOffsetMatrix = MatrixUpdateMode.Complex;
    public Vector4 variationInfo;
    public bool hasVariationBuffer = false;
    public bool useVariationBufferOverride = false;
    public string variationPropsBufferName;
    public VariationIndex variationSetIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ValidateFromTransform(Transform baseXfm)
    {
        offsetMatrix = baseXfm.worldToLocalMatrix * offsetMatrix;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateAnimatedPos()
    {
        switch (useOffsetMatrix)
        {
            case MatrixUpdateMode.Offset:
                {
                    Vector3 position = offsetMatrix.MultiplyPoint(Vector3.zero);
                    refXfm.position = position;
                    break;
                }
            case MatrixUpdateMode.Complex:
                {
                    refXfm.position = offsetMatrix.GetPosition();
                    refXfm.rotation = offsetMatrix.rotation;
                    break;
                }
            case MatrixUpdateMode.None:
            default:
                return;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Append(ref float4x4 toChange, Matrix4x4 newMatrix)
    {
        if (isMultiMachine)
        {
            Matrix4x4 m = newMatrix;
            if (useOffsetMatrix != MatrixUpdateMode.None)
            {
                // used for dynamically animated parts (hvc ports, inserter conveyor, etc)
                m = newMatrix * offsetMatrix;
            }

            toChange = m;
            return;
        }

        Matrix4x4 matrix = newMatrix * offsetMatrix;

        if (useOffsetMatrix == MatrixUpdateMode.Offset)
        {
            Vector3 position = matrix.MultiplyPoint(Vector3.zero);
            Vector3 scale = matrix.lossyScale;
            if (scale != Vector3.one)
            {
                matrix = Matrix4x4.TRS(position, refXfm.rotation, scale);
                refXfm.position = position;
            }
            else
            {
                matrix.m03 = position.x;
                matrix.m13 = position.y;
                matrix.m23 = position.z;
                matrix.m33 = 1.0f;
                refXfm.position = position;
            }
        }
        else if (useOffsetMatrix == MatrixUpdateMode.Complex)
        {
            Vector3 position2 = matrix.GetPosition();
            Vector3 scale2 = matrix.lossyScale;
            if (scale2 != Vector3.one || matrix.rotation != Quaternion.identity)
            {
                matrix = Matrix4x4.TRS(position2, matrix.rotation, scale2);
            }
            else
            {
                matrix.m03 = position2.x;
                matrix.m13 = position2.y;
                matrix.m23 = position2.z;
                matrix.m33 = 1.0f;
            }
            refXfm.position = position2;
            refXfm.rotation = matrix.rotation;
        }

        toChange = matrix;
    }
}

[Serializable]
public partial class GPUI_Manager
{
    public enum ClearBufferType
    {
        DynamicMachineMesh = 0,
        StaticMachineMesh  = 1,
        DynamicMapMarker   = 2,
        StaticMapMarker    = 3,
        MultiMachine       = 4,
        BuilderGrid        = 5,
        ConveyorResource   = 6,
        InserterPorts      = 7,
        HvcPorts           = 8,
        AxlePorts          = 9,
    }

    [Flags]
    public enum MachineGpuiUpdateType
    {
        None         = 0,
        DynamicMaps  = 1 << 0,
        DynamicMeshes= 1 << 1,
        StaticMaps   = 1 << 2,
        StaticMeshes = 1 << 3,
        DrawPorts    = 1 << 4,

        AllMaps = DynamicMaps | StaticMaps,
        AllMeshes = DynamicMeshes | StaticMeshes | DrawPorts,

        NoMaps = ~AllMaps,
        NoMeshes = ~AllMeshes,
    }

    public static GPUI_Manager instance;

    public class DataForGPUI
    {
        [NonSerialized]
        public NativeList<float4x4>        objectMatrices;
        [NonSerialized]
        public NativeList<Vector4>         objectVariations;
        public GPUInstancerPrefabPrototype prototype;
        public GPUInstancerPrefabManager   gpuiPrefabManager;
        public string                  variationPropsBufferName;
        public int                     groupId;
        public ClearBufferType         updateType;
        public bool                    hasVariationBuffer;
        public bool                    useVariationBufferOverride;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetVariationBufferType(string newName = null)
        {
            if (newName != null)
            {
                variationPropsBufferName = newName;
                if (!hasVariationBuffer)
                {
                    hasVariationBuffer = true;
                }
            }
            else
            {
                hasVariationBuffer = false;
                if (!objectVariations.IsCreated)
                {
                    return;
                }
                else
                {
                    objectVariations.Dispose();
                }
                objectVariations = default;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetCount()
        {
            objectMatrices.RemoveRange(0, objectMatrices.Length);
            if (hasVariationBuffer && objectVariations.Length > 0)
            {
                objectVariations.RemoveRange(0, objectVariations.Length);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AppendWorldMatrix(Matrix4x4 newMatrix)
        {
            // Append function that only appends the matrix, used for multi-machine types
            float4x4 model = newMatrix;
            objectMatrices.Add(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Append(GpuiPrefabSettings data, in Matrix4x4 newMatrix, in Vector4 propBuffer)
        {
            Matrix4x4 model = newMatrix * data.offsetMatrix;

            
            if (this.hasVariationBuffer)
            {
                if (data.hasVariationBuffer && data.useVariationBufferOverride)
                {
                    // can be used to override the prop buffer 
                    objectVariations.Add(data.variationInfo);
                }
                else
                {
                    objectVariations.Add(propBuffer);
                }
            }

            float4x4 model2 = model;
            objectMatrices.Add(model2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Append(GpuiPrefabSettings data, in Matrix4x4 newMatrix)
        {
            this.Append(data, newMatrix, data.variationInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Append(Matrix4x4 newMatrix, in Vector4 propBuffer)
        {
            if (hasVariationBuffer)
            {
                objectVariations.Add(propBuffer);
            }

            float4x4 model = newMatrix;
            objectMatrices.Add(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteOutChanges()
        {
            gpuiPrefabManager.SetMatrices(groupId, objectMatrices);

            if (hasVariationBuffer)
            {
                gpuiPrefabManager.SetVariableProperty(groupId, variationPropsBufferName, objectVariations);
            }
        }
    }

    public List<DataForGPUI> allMeshDatas;
    public GPUInstancerPrefabManager mainPrefabManager;
    public GPUInstancerPrefabManager mapPrefabManager;

    public DataForGPUI[] convResGpuiList;
    public DataForGPUI convResMapMarker;

    [NonSerialized]
    public int[][][] groupLookup;
    [NonSerialized]
    public int[] plantLookup;
    [NonSerialized]
    public int MAP_LAYER;


    public int placeholderConvResGpuiId;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitMeshListForRes(int resId, GpuiPrefabSettings[] gpuiMeshes, ClearBufferType type)
    {
        if (allMeshDatas == null)
        {
            allMeshDatas = new List<DataForGPUI>();
        }

        for (int i = 0; i < gpuiMeshes.Length; i++)
        {
            DataForGPUI data = CreateGroupForSettings(gpuiMeshes[i], resId, i, type);

            allMeshDatas.Add(data);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        if (allMeshDatas != null)
        {
            foreach (DataForGPUI data in allMeshDatas)
            {
                if (data == null) continue;
                if (data.objectMatrices.IsCreated) data.objectMatrices.Dispose();
                if (data.objectVariations.IsCreated) data.objectVariations.Dispose();
            }
        }
        if (convResGpuiList != null)
        {
            foreach (DataForGPUI data in convResGpuiList)
            {
                if (data == null) continue;
                if (data.objectMatrices.IsCreated) data.objectMatrices.Dispose();
                if (data.objectVariations.IsCreated) data.objectVariations.Dispose();
            }
        }
        
        allMeshDatas = null;
        instance = null;

        mainPrefabManager = null;
        mapPrefabManager = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        if (instance == null)
        {
            instance = this;
            allMeshDatas = new List<DataForGPUI>();
            mainPrefabManager = ObjectReferences.instance.gpuiPrefabManager;
            mapPrefabManager  = ObjectReferences.instance.gpuiMapPrefabManager;

            MAP_LAYER = LayerMask.NameToLayer("Map Icon");

            // cache for lookups into groupLookup
            var sizeType = typeof(Machine.SizeType);
            var builderInfoType = typeof(Machine.BuilderInfoType);
            var sizeNamesLookup = new[] { sizeType.GetEnumName((int)Machine.SizeType.Small), sizeType.GetEnumName((int)Machine.SizeType.Medium), sizeType.GetEnumName((int)Machine.SizeType.Large) };
            var builderTypesLookup = new[] { builderInfoType.GetEnumName((int)Machine.BuilderInfoType.Opaque), builderInfoType.GetEnumName((int)Machine.BuilderInfoType.Transparent), builderInfoType.GetEnumName((int)Machine.BuilderInfoType.Grid), builderInfoType.GetEnumName((int)Machine.BuilderInfoType.NoBuilder) };

            // Populate the max index for a group/size/ratio combo
            int groups = 0, sizes = 0, ratios = 0;
            for (int i = 0; i < mainPrefabManager.prefabList.Count; i++)
            {
                GPUInstancerPrefabPrototype prototype = mainPrefabManager.prefabList[i];

                var split = prototype.hierarchyPath.Split(':');
                if (split.Length != 6 || split[0] != "Machine" || split[3].StartsWith("lod_"))
                {
                    continue;
                }

                var sro = split[1];
                var (sizeName, ratioName, builderType) = (split[2], sro.Substring(0, 1), sro.Substring(1));

                int sizeIdx = Array.IndexOf(sizeNamesLookup, sizeName) + 1;
                if (sizeIdx <= 0) {
                    Logging.LogWarning($"Found unknown machine model size {sizeName} in gpu instanced prefab manager");
                    continue;
                }

                int builderTypeIdx = Array.IndexOf(builderTypesLookup, builderType) + 1;
                if (builderTypeIdx <= 0)
                {
                    Logging.LogWarning($"Found unknown machine builder type {builderType} in gpu instanced prefab manager");
                    continue;
                }

                if (ratioName.Length != 1)
                {
                    Logging.LogWarning($"Invalid ratio name {ratioName} for prototype {i}");
                    continue;
                }

                int ratioIdx = ratioName[0] - 'I' + 1;
                // don't need to check bounds of ratioName[0], player can't specify them

                // Get size upper bounds
                groups = Math.Max(groups, builderTypeIdx);
                sizes = Math.Max(sizes, sizeIdx);
                ratios = Math.Max(ratios, ratioIdx);
            }

            // Populate the group lookup table
            groupLookup = new int[groups][][];
            for (int i = 0; i < groups; i++)
            {
                groupLookup[i] = new int[sizes][];
                for (int j = 0; j < sizes; j++)
                {
                    groupLookup[i][j] = new int[ratios];
                    for (int k = 0; k < ratios; k++)
                    {
                        groupLookup[i][j][k] = int.MinValue;
                    }
                }
            }

            // Populate the group lookup
            for (int i = 0; i < mainPrefabManager.prefabList.Count; i++)
            {
                GPUInstancerPrefabPrototype prototype = mainPrefabManager.prefabList[i];

                var split = prototype.hierarchyPath.Split(':');
                if (split.Length != 6 || split[0] != "Machine" || split[3].StartsWith("lod_"))
                {
                    continue;
                }

                var sro = split[1];
                var (sizeName, ratioName, builderType) = (split[2], sro.Substring(0, 1), sro.Substring(1));

                int sizeIdx = Array.IndexOf(sizeNamesLookup, sizeName) + 1;  // we expect that this will not fail because the above loop would have printed a warning for it
                int builderTypeIdx = Array.IndexOf(builderTypesLookup, builderType) + 1;  // ditto
                int ratioIdx = ratioName[0] - 'I' + 1;

                groupLookup[builderTypeIdx - 1][sizeIdx - 1][ratioIdx - 1] = i;
            }

            // Populate the plants lookup table
            plantLookup = new int[GpuiGrassModifier.NUM_PLANT_TYPES];
            for (int i = 0; i < plantLookup.Length; i++)
            {
                plantLookup[i] = int.MinValue;
            }
            var speciesIndices = TerrainLayerPainter.instance.speciesIndices;
            int nBad = 0;
            for (int i = 0; i < mainPrefabManager.prefabList.Count; i++)
            {
                GPUInstancerPrefabPrototype prototype = mainPrefabManager.prefabList[i];

                var split = prototype.hierarchyPath.Split(':');

                if (split.Length != 6 || split[0] != "Plant" || split[2].StartsWith("lod_"))
                {
                    continue;
                }

                // ripped from BiomeDefinition.ofType, but altered to work with subsets which is weird
                var hierarchyName = split[2];
                var patternMatch = Regex.Match(hierarchyName, @"(\S+?)(?:_v\d+)?(_LOD0-(\d+))?$");
                if (!patternMatch.Success)
                {
                    Logging.LogError($"failed to massage hierarchy name {hierarchyName} for plant {i}");
                    continue;
                }

                string t = patternMatch.Groups[1].Success ? patternMatch.Groups[1].Value : "";
                string index = patternMatch.Groups[3].Success ? (patternMatch.Groups[3].Value.TrimStart('0')) : (split.Length > 3 ? split[3] : "0");

                bool found = false;
                foreach (var variableIndex in speciesIndices)
                {
                    if (variableIndex.originalName == t)
                    {
                        if (variableIndex.plantTypeSeeds.Length <= int.Parse(index))
                        {
                            Logging.LogWarning($"found plant name '{t}' in speciesIndices, but plantTypeSeeds does not seem to contain enough entries (length was {variableIndex.plantTypeSeeds.Length}) to match the index of {index}");
                            continue;
                        }

                        int plantIndex = (int)variableIndex.plantTypeSeeds[int.Parse(index)];
                        plantLookup[plantIndex] = i;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    nBad++;
                }
            }
            if (nBad > 0)
            {
                Logging.LogWarning($"{nBad} plant prefabs missing from plantLookup");
            }
        }
        else
        {
            for (int k = 0; k < convResGpuiList.Length; k++)
            {
                if (convResGpuiList[k] != null)
                {
                    Debug.LogError("GPUI_MANAGER ERROR: Found conveyor resource mesh received before game load.");
                    return;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetMultiMachineCounts(in bool[] includePorts)
    {
        int size = 3;   // sro * sizes * ratios
        if (includePorts[(int)MachineGpuiUpdateType.DynamicMaps])
        {
            for (int j = 0; j < size; j++)
                allMeshDatas[placeholderConvResGpuiId + j]?.ResetCount();
        }

        if (includePorts[(int)MachineGpuiUpdateType.DynamicMeshes])
        {
            for (int j = size; j < size * 2; j++)
                allMeshDatas[placeholderConvResGpuiId + j]?.ResetCount();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteOutMultiMachineChanges(in bool[] includePorts)
    {
        int size = 3;   // sro * sizes * ratios
        if (includePorts[(int)MachineGpuiUpdateType.DynamicMaps])
        {
            for (int j = 0; j < size; j++)
                allMeshDatas[placeholderConvResGpuiId + j]?.WriteOutChanges();
        }

        if (includePorts[(int)MachineGpuiUpdateType.DynamicMeshes])
        {
            for (int j = size; j < size * 2; j++)
                allMeshDatas[placeholderConvResGpuiId + j]?.WriteOutChanges();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataForGPUI GetGroup(int resId, int bufferType, int index)
    {
        int num = resId + ((bufferType == 1) ? 72 : 0);
        return allMeshDatas[index + (3 * num)];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetGroupIdForPrototype(GPUInstancerPrefabPrototype prototype, ClearBufferType updateTypeOverride)
    {
        if (prototype == null)
        {
            return -1;
        }

        bool flag = false;
        DataForGPUI dataForGPUI;
        if (updateTypeOverride == ClearBufferType.MultiMachine)
        {
            // Check to see if the hierarchy path is valid
            flag = CreateGroupHelper(prototype, out dataForGPUI);
            if (flag)
            {
                dataForGPUI.objectMatrices.Dispose();
                dataForGPUI.objectVariations.Dispose();
            }
        }
        else
        {
            // Get the physical group
            string hierarchyPath = prototype.hierarchyPath;
            if (hierarchyPath.Contains("Conveyor_Resources"))
            {
                dataForGPUI = GetGroup(0, 0, 0);
                flag = true;
            }
            else
            {
                bool res = VariantHelper.TryParseMachineHierarchyPath(hierarchyPath, out int group, out int size, out int ratio);

                if (!res)
                {
                    Debug.LogError($"unable to parse hierarchy path {hierarchyPath}");
                    return -1;
                }

                var index = groupLookup[group - 1][size - 1][ratio - 1];
                dataForGPUI = GetGroup(index / 72, index % 72 / 36, (index % 72) % 36);
                flag = true;
            }
        }
        if (flag)
        {
            if (dataForGPUI.updateType == ClearBufferType.ConveyorResource)
            {
                return dataForGPUI.groupId;
            }
            int num2 = (int)dataForGPUI.updateType & 7;
            bool flag2 = updateTypeOverride == ClearBufferType.StaticMachineMesh || updateTypeOverride == ClearBufferType.StaticMapMarker;
            if (updateTypeOverride == ClearBufferType.MultiMachine)
            {
                num2 = 4;
                flag2 = false;
            }
            if (dataForGPUI.groupId == -1)
            {
                dataForGPUI.updateType = updateTypeOverride;
                dataForGPUI.groupId = mainPrefabManager.AddRuntimeModification(prototype);
                if (updateTypeOverride == ClearBufferType.DynamicMapMarker && !flag2)
                {
                    DataForGPUI mapMarkerData = allMeshDatas[(num2 + 8) * 3];
                    if (mapMarkerData.groupId != -1)
                    {
                        mapPrefabManager.RemoveRuntimeModification(mapMarkerData.groupId);
                    }
                }
            }
            else
            {
                if (updateTypeOverride == ClearBufferType.BuilderGrid)
                {
                    Debug.LogError("GPUI_MANAGER ERROR: Found multiple builders with the same prefab type. This is not supported");
                    return -1;
                }
                if (flag2)
                {
                    if ((updateTypeOverride == ClearBufferType.StaticMachineMesh && (dataForGPUI.updateType == ClearBufferType.DynamicMachineMesh || dataForGPUI.updateType == ClearBufferType.InserterPorts || dataForGPUI.updateType == ClearBufferType.HvcPorts || dataForGPUI.updateType == ClearBufferType.AxlePorts)) || (updateTypeOverride == ClearBufferType.StaticMapMarker && dataForGPUI.updateType == ClearBufferType.DynamicMapMarker))
                    {
                        mainPrefabManager.RemoveRuntimeModification(dataForGPUI.groupId);
                        dataForGPUI.updateType = updateTypeOverride;
                        dataForGPUI.groupId = mapPrefabManager.AddRuntimeModification(prototype);
                    }
                }
                else if (updateTypeOverride == ClearBufferType.DynamicMapMarker && dataForGPUI.updateType == ClearBufferType.StaticMapMarker)
                {
                    dataForGPUI = allMeshDatas[(num2 + 4) * 3];
                    if (dataForGPUI.groupId != -1)
                    {
                        mapPrefabManager.RemoveRuntimeModification(dataForGPUI.groupId);
                    }
                    dataForGPUI = GetGroup(num2, 0, 0);
                    dataForGPUI.updateType = updateTypeOverride;
                    dataForGPUI.groupId = mainPrefabManager.AddRuntimeModification(prototype);
                }
            }
            return dataForGPUI.groupId;
        }
        Debug.LogError("GPUI_MANAGER ERROR: Received prototype that did not resemble a recognizable set of prototypes. Hierarchy:" + (prototype.hierarchyPath ?? ""));
        return -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataForGPUI CreateGroupForSettings(GpuiPrefabSettings settings, int resId, int index, ClearBufferType bufferType = ClearBufferType.DynamicMachineMesh)
    {
        bool writeProfile = resId == 25;
        if (writeProfile)
        {
            Profiler.MarkAllThreadsDirty();
        }
        if (settings.prefab == null)
        {
            return default(DataForGPUI);
        }
        if (settings.prefab.prefabPrototype == null)
        {
            Debug.LogException(new Exception($"prefab '{settings.prefab}' was missing a prototype."));
            return default(DataForGPUI);
        }
        DataForGPUI data = new DataForGPUI
        {
            prototype = settings.prefab.prefabPrototype,
            gpuiPrefabManager = mainPrefabManager,
            groupId = mainPrefabManager.prefabList.IndexOf(settings.prefab.prefabPrototype)
        };
        if (data.groupId < 0)
        {
            Debug.LogError("GPUI_MANAGER ERROR: Found prefab that was not set to be registered with GPUI's prefab manager. Please check specified prefabs and ensure the 'Is Registered' checkbox is specified.");
            return default(DataForGPUI);
        }
        data.variationPropsBufferName = settings.variationPropsBufferName;

        if (data.variationPropsBufferName != null && data.variationPropsBufferName != "")
        {
            data.hasVariationBuffer = true;
        }

        data.useVariationBufferOverride = settings.useVariationBufferOverride;
        if (bufferType == ClearBufferType.DynamicMapMarker || bufferType == ClearBufferType.StaticMapMarker)
        {
            data.SetVariationBufferType();
        }

        int count = 2;

#if PROFILE_GPUI
        Debug.Log("GPUI with buffers " + data.hasVariationBuffer, settings.prefab);
#endif

        data.objectMatrices =  new NativeList<float4x4>(count, Allocator.Persistent);
        if (data.hasVariationBuffer)
        {
            data.objectVariations = new NativeList<Vector4>(count, Allocator.Persistent);
        }
        data.groupId = -1;
        data.updateType = bufferType;

        if (data.updateType == ClearBufferType.InserterPorts || data.updateType == ClearBufferType.HvcPorts || data.updateType == ClearBufferType.AxlePorts)
        {
            data.gpuiPrefabManager = null;
        }

        if (writeProfile)
        {
            Profiler.MarkAllThreadsDirty();
        }
        
        return data;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataForGPUI CreateGroupBuilderGrid(GPUInstancerPrefabPrototype prototype)
    {
        if (CreateGroupHelper(prototype, out var retGroup))
        {
            return retGroup;
        }

        Debug.LogError("GPUI_MANAGER ERROR: Builder grid prefab was not present in GPUI data or requested before init. Please ensure that the prefab manager contains all prefabs that are in the scene.");
        return default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataForGPUI CreateGroupConveyorResource(ResourceInfo res)
    {
        string text = Conveyor_Line.RESOURCE_PREFAB_PATHS[res.UniqueId];
        PathProfilerSupport.Start("c1");
        if (ObjectReferences.instance.gpuiPrefabManager.prefabList == null)
        {
            Debug.LogError("GPU INSTANCER ERROR: RUNTIME PREFAB LIST IS NULL??");
        }
        GPUInstancerPrefabPrototype gPUInstancerPrefabPrototype = ObjectReferences.instance.gpuiPrefabManager.prefabList.Single((p) => p.prefabObject.name == text);

        PathProfilerSupport.Stop("c1");
        PathProfilerSupport.Start("c2");
        if (CreateGroupHelper(gPUInstancerPrefabPrototype, out var retGroup))
        {
            PathProfilerSupport.Stop("c2");
            return retGroup;
        }
        PathProfilerSupport.Stop("c2");

        Debug.LogError("GPUI_MANAGER ERROR: Conveyor resource prefab was not present in GPUI data or requested before init. Please ensure that the prefab manager contains all prefabs that are in the scene.");
        return default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CreateGroupHelper(GPUInstancerPrefabPrototype prototype, out DataForGPUI retGroup, string context = "", Object contextObj = null)
    {
        TryInitPrototype(mainPrefabManager, prototype, "MAIN" + context);
        TryInitPrototype(mapPrefabManager,  prototype, "MAP"  + context);

        DataForGPUI data = new DataForGPUI
        {
            prototype = prototype,
            gpuiPrefabManager = mainPrefabManager,
            groupId = mainPrefabManager.prefabList.IndexOf(prototype)
        };
        if (data.groupId < 0)
        {
            retGroup = default;
            return false;
        }

        int count = 2;

        data.objectMatrices = new NativeList<float4x4>(count, Allocator.Persistent);
        data.objectVariations = new NativeList<Vector4>(count, Allocator.Persistent);

        data.groupId = -1;
        data.updateType = ClearBufferType.ConveyorResource;
        retGroup = data;
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TryInitPrototype(GPUInstancerPrefabManager mgr, GPUInstancerPrefabPrototype prototype, string errMsg)
    {
        if (mgr.prefabList.Contains(prototype))
            return;
        mgr.prefabList.Add(prototype);

        if (mgr.useLODGroups)
        {
            throw new Exception("not expected to be used with LOD groups");
        }
        else
        {
            mgr.InitializeRuntimeDataAndBuffers(prototype);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitConveyorResData()
    {
        if (convResGpuiList == null)
        {
            convResGpuiList = new DataForGPUI[GameData.instance.resources.AllContainedSOs.Max(r => r.UniqueId) + 1];
            TryInitPrototype(mainPrefabManager, ObjectReferences.instance.convResMapMarker, "MAIN" + nameof(InitConveyorResData));
            TryInitPrototype(mapPrefabManager,  ObjectReferences.instance.convResMapMarker, "MAIN" + nameof(InitConveyorResData));
            if (CreateGroupHelper(ObjectReferences.instance.convResMapMarker, out var retGroup))
            {
                convResGpuiList[0] = retGroup;
            }
        }
        for (int i = 1; i < convResGpuiList.Length; i++)
        {
            if (convResGpuiList[i] == null)
            {
                DataForGPUI dataForGPUI = CreateGroupConveyorResource(ResourceInfo.GetInfo(i));
                convResGpuiList[i] = dataForGPUI;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateConveyorResourceVisuals(ref List<ResVisualData>[] resVisuals)
    {
        for (int i = 1; i < convResGpuiList.Length; i++)
        {
            DataForGPUI dataForGPUI = convResGpuiList[i];
            NativeList<float4x4> objectMatrices = dataForGPUI.objectMatrices;
            objectMatrices.RemoveRange(0, objectMatrices.Length);
            NativeList<Vector4> objectVariations = dataForGPUI.objectVariations;
            objectVariations.RemoveRange(0, objectVariations.Length);
            if (resVisuals[i] == null)
            {
                continue;
            }
            int num = Time.frameCount % 2;
            foreach (ResVisualData residual in resVisuals[i])
            {

                if (((int)residual.data >> 31 & 1) == num)
                {
                    continue;
                }
                float num2 = residual.data & 0x7FFFFF;
                if ((int)residual.data >> 23 == 0)
                {
                    num2 /= 2;
                }
                dataForGPUI.prototype.prefabObject.SetActive(value: true);

                float4x4 model = float4x4.TRS(residual.position, residual.rotation, new Vector3(num2, num2, num2));

                objectMatrices.Add(model);
                objectVariations.Add(new Vector4(residual.data, 0f, 0f, 0f));
            }
            convResGpuiList[i] = dataForGPUI;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DrawConveyorResource(int resType, in Matrix4x4 baseXfm)
    {
        DataForGPUI dataForGPUI = convResGpuiList[resType];
        Matrix4x4 newMatrix;
        if (dataForGPUI.prototype.prefabObject.transform.localScale != Vector3.one && resType > 0)
        {
            Vector3 scaleMagnitude = baseXfm.lossyScale;
            Matrix4x4 matrix = baseXfm;
            matrix[0,0] /= scaleMagnitude.x;
            matrix[1,1] /= scaleMagnitude.y;
            matrix[2,2] /= scaleMagnitude.z;

            newMatrix = matrix * dataForGPUI.prototype.prefabObject.transform.localToWorldMatrix;
        }
        else
        {
            newMatrix = baseXfm * dataForGPUI.prototype.prefabObject.transform.localToWorldMatrix;
        }
        float4x4 model = newMatrix;

        dataForGPUI.objectMatrices.Add(model);
    }
}
