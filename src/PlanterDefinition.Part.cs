/*
 * Gives a planter definition its slot layout, its resource-taking calls and its streamed visuals.
 * Taking is delegated to the PlanterFunctions held in funcContainer, so that container must be of
 * that type. CalculateTransforms fills the visual data's translation and rotation first, and
 * UpdateStreamedVisuals then uses them to place one visual entry for each occupied plant slot.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class PlanterDefinition
{
    public int capacity = 4;
    /// <summary>
    /// Default layout is a two-by-two grid one unit apart on x and z; slot i uses entry i.
    /// </summary>
    public Vector3[] slotLocations = { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f) };
    public float symmetricalZero;
    public float gridSlotSize = 1f;
    public float growthSizeMulti = 1f;

    public List<ResourceStack> TakeAll(ref PlanterInstance inst, bool actuallyTake)
    {
        PlanterFunctions funcs = (PlanterFunctions)funcContainer;
        // With actuallyTake false it only peeks at what would be taken, so the same call serves
        // previews and real removal.
        return actuallyTake ? funcs.TakeAll(ref inst) : funcs.PeekResourcesToBeTaken(ref inst);
    }

    public bool TakeAvailableRes(PlanterInstance inst, out ResourceStack stack, int filterType, int maxCount)
    {
        // Takes from the planter's origin grid cell, limited to the filter type and to maxCount.
        return ((PlanterFunctions)funcContainer).TakeAvailableRes(ref inst, out stack, inst.gridInfo.originGridCoord, filterType, maxCount);
    }

    public static void CalculateTransforms(ref PlanterInstance inst, ref StreamedMachineData<PlanterInstance, PlanterDefinition> visData, PlanterMachineList list, GPUI_Manager.MachineGpuiUpdateType updateMode)
    {
        // Translation comes from the instance's origin grid coordinate, and rotation from its grid
        // info.
        visData.translation = inst.TransientGridTransformTranslation();
        visData.rotation = inst.gridInfo.rotation;
    }

    public static void UpdateStreamedVisuals(ref PlanterInstance inst, ref StreamedMachineData<PlanterInstance, PlanterDefinition> visData, System.Span<Matrix4x4> localDynamicMatrices, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode, PlanterMachineList list)
    {
        PlanterDefinition def = visData.definition;
        // The visual list from subsector 1, or from the first subsector, is cleared before it is
        // refilled, so it holds only the entries added by this call.
        List<VisualInstanceData> plants = list.GetSubsectorOrFirst(1).visualIndexData.visualInstanceDataList;
        plants.Clear();
        // Clearing happens before this check, so a missing definition or missing slots leave the
        // list empty.
        if (def == null || inst.plantSlots == null)
            return;
        for (int i = 0; i < inst.plantSlots.Length; i++)
        {
            if (inst.plantSlots[i].state == PlanterInstance.PlantState.Empty)
                continue;
            // Slots beyond slotLocations fall back to the planter origin rather than throwing.
            Vector3 local = def.slotLocations != null && i < def.slotLocations.Length ? def.slotLocations[i] : Vector3.zero;
            // Local offset is rotated, then added to the world origin: translation (10,0,5),
            // identity rotation and slot 1 give (11,0,5).
            Vector3 position = visData.translation + visData.rotation * local;
            // The w component carries the slot's growth progress alongside the xyz position.
            plants.Add(new VisualInstanceData { position = new Vector4(position.x, position.y, position.z, inst.plantSlots[i].progress) });
        }
    }
}
