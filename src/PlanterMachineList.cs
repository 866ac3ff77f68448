using UnityEngine;

/// <summary>
/// Machine list for Planters.
/// Uses two subsectors:
///   js0 = transform data (required by machine renderer, but not used for per-plant animation)
///   js1 = plant state data (3 floats per slot: plantIndex, growthProgress, totalGrowthDuration)
/// </summary>
public class PlanterMachineList : MachineInstanceList<PlanterInstance, PlanterDefinition>
{
    /// <summary>
    /// Planters have no visual variant. Per-plant looks come from plant state data instead.
    /// </summary>
    public override bool SetVariantIndexToNone => true;

    // One material index per resource ID — all slots sharing a resource share the same index
    public int[] plantIndices;

    // Per-resource, per-slot matrix indices (GPUI instance indices into js1 matrix array)
    public int[][] slotMatrixIndicesByResId;

    public override void InitResourcesAndMeshes()
    {
        GameTools.Print($"InitResourcesAndMeshes Planter");
        // Planter visuals change as plants grow, so instances are marked non-static and movable.
        UpdateGPUPerformance = true;

        gpuiFunctionality = new GPUI_DataStructs.GPUInstancerFunctionality(
            GPUI_DataStructs.GPUInstancerFunctionalityType.TransformOnly
        );
        gpuiFunctionality.instancesAreStatic = false;
        gpuiFunctionality.doesNotMove = false;
        prefabResIRef = this.instanceVisualRef;
        // Caps the number of visual instances rendered for this list at 128.
        maxNumVisualInstances = 128;
        myDynamicConstants = defaultDynamicConstants;

        // Starts empty rather than null so code that reads these before any plant is registered
        // does not fail.
        plantIndices = new int[0];
        slotMatrixIndicesByResId = new int[0][];

        // Called last so the base setup sees the GPUI settings and arrays assigned above.
        base.InitResourcesAndMeshes();
    }

    public override void UpdateGpuiFunction(
        ref PlanterInstance curInst,
        ref StreamedMachineData<PlanterInstance, PlanterDefinition> visData,
        float dt,
        GPUI_Manager.MachineGpuiUpdateType updateMode,
        System.Span<Matrix4x4> localDynamicMatrices)
    {
        // Grid info and translation are copied before the definition builds visuals, because it
        // reads them from visData.
        visData.gridInfo = curInst.gridInfo;
        visData.translation = curInst.TransientGridTransformTranslation();

        PlanterDefinition.UpdateStreamedVisuals(
            ref curInst,
            ref visData,
            localDynamicMatrices,
            dt,
            updateMode,
            this);
    }

    public override void UpdateGpuiFunctionWorldMatrices(
            ref PlanterInstance curInst,
            ref StreamedMachineData<PlanterInstance, PlanterDefinition> visData,
            GPUI_Manager gpuiMan,
            GPUI_Manager.MachineGpuiUpdateType updateMode,
            System.Span<Matrix4x4> worldMatrices)
    {
        visData.gridInfo = curInst.gridInfo;
        visData.translation = curInst.TransientGridTransformTranslation();


        // Transforms must be computed before the plant world matrices below read visData.rotation.
        PlanterDefinition.CalculateTransforms(
        ref curInst,
        ref visData,
        this,
        updateMode);

        // Set world matrices for each visible plant; preserve invisible plants
        // from previous frames so they remain rendered when moved off-screen.
        var plantIndexData = GetSubsectorOrFirst(1).visualIndexData;
        int plantCount = plantIndexData.GetNumVisualInstances(gpuiMan);
        // With no output buffer or no plants, the previous cache is left untouched.
        if (worldMatrices.Length > 0 && plantCount != 0)
        {
            Matrix4x4[] prevWorldMatrices = plantIndexData.cachedWorldMatrices;
            Matrix4x4[] resultWorldMatrices = new Matrix4x4[plantCount];

            if (prevWorldMatrices != null)
            {
                // Copying the old matrices first keeps entries beyond the current plant count when
                // the array shrinks or stays the same size.
                for (int i = 0; i < Mathf.Min(prevWorldMatrices.Length, resultWorldMatrices.Length); ++i)
                    resultWorldMatrices[i] = prevWorldMatrices[i];
            }

            for (int i = 0; i < plantCount; ++i)
            {
                Vector4 pos = plantIndexData.visualInstanceDataList[i].position;
                // Each plant uses the machine's rotation at unit scale. Its position comes from
                // the plant's instance data.
                resultWorldMatrices[i] = Matrix4x4.TRS(
                    new Vector3(pos.x, pos.y, pos.z),
                    visData.rotation,
                    Vector3.one);
            }
            plantIndexData.cachedWorldMatrices = resultWorldMatrices;
        }
    }
}
