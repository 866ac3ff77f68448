/*
 * Defines power generator behaviour: setting up instances from definition values, cranking,
 * freeing axle connections on deconstruct or rotation, visual and hologram transforms, and save
 * and load. InitOverrideSettings copies the serialized power duration and torque demand into
 * runtimeSettings, which InitInstance then reads, so it must run first for those values to be set.
 * Crank-driven generators get a finite max power duration and an open-ended axle port, while
 * others get an infinite duration and a closed port. ActivateCrank adds run time when a player
 * interacts. IsCrankGeneratorAlignedWithAxlePort decides the hologram's rotation and connector
 * length.
 */
using System;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;

public partial class PowerGeneratorDefinition : MachineDefinition<PowerGeneratorInstance, PowerGeneratorDefinition>
{
    public bool usesFuel;  // Set to true if burning fuel for power, false if other means are used
    public bool isCrankDriven;
    public float fuelConsumptionRate;
    [Tooltip("The per minute crank duration.")]
    public float powerDuration;
    /// <summary>
    /// Whole number in the inspector, copied into the float field of runtimeSettings.
    /// </summary>
    public int torqueDemand;

    [Header("Axle Port Settings")]
    [Min(1)]
    public int maxAxleExtensionAmount;

    /// <summary>
    /// Stays at zero values until InitOverrideSettings fills it.
    /// </summary>
    [NonSerialized] public PowerGeneratorOverrideSettings runtimeSettings = default;

    public struct PowerGeneratorOverrideSettings
    {
        public float torqueDemand;
        public float powerDuration;
    }

    public override bool ShouldTieIdleAudioWithIsOnState()
    {
        return true;
    }

    public override FunctionContainerForMachineInstance<PowerGeneratorInstance> CreateResourceContainerImplementation()
    {
        var resLogic = new FunctionContainerForMachineInstance<PowerGeneratorInstance>();
        // Only the add delegate is overridden; it refreshes hasFuel after a successful add.
        resLogic.addResourcesDelegate = PowerGeneratorInstance.AddResources;

        return resLogic;
    }

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.PowerGenerator;
    }

    public static void ActivateCrank(MachineInstanceRef<PowerGeneratorInstance> instToCrank)
    {
        // A ref to the stored instance, so the duration changes below persist.
        ref PowerGeneratorInstance inst = ref instToCrank.Get();

        // A stopped generator (no duration left) gets one manual crank's worth of time. A running
        // one gets a further maxPowerDuration added.
        if (inst.curPowerDuration <= 0)
        {
            // Manual crank animation usually needs an extra frame to catch up
            inst.myDef.OnCranked(instToCrank.instListRef, instToCrank.instIndex);
            inst.curPowerDuration += inst.manualCrankPowerDurationForPlayer;
        }
        else
        {
            // The float.Epsilon floor keeps the result above 0, so the generator still counts as
            // running. Example: 30 left plus max 60 gives 90.
            inst.curPowerDuration = Mathf.Max(float.Epsilon, inst.curPowerDuration + inst.maxPowerDuration);

            // Let the list know it's been connected to a crank.
            inst.myDef.OnCrankActivated(instToCrank.instListRef, instToCrank.instIndex);
        }
    }

    public override void InitOverrideSettings()
    {
        // Base settings first, then this type's values go into runtimeSettings for InitInstance to
        // use.
        base.InitOverrideSettings();
        runtimeSettings.powerDuration = powerDuration;
        runtimeSettings.torqueDemand = torqueDemand;
    }

    public override void InitInstance(ref PowerGeneratorInstance newInstance)
    {
        base.InitInstance(ref newInstance);

        newInstance.isCrankDriven = isCrankDriven;
        // Non-crank generators get infinite duration; rawPowerProduction below copies this value,
        // so it is infinite for them too.
        newInstance.maxPowerDuration = isCrankDriven ? runtimeSettings.powerDuration : float.PositiveInfinity;
        newInstance.curPowerDuration = 0; // default to disabled

        newInstance.powerInfo.rawPowerProduction = newInstance.maxPowerDuration;
        newInstance.powerInfo.torqueDemand = runtimeSettings.torqueDemand;

        // Crank-driven generators take an open-ended port; all others take a closed one.
        if (isCrankDriven)
            newInstance.axleConnector = AxleConnector.DefaultOpenEndedPort;
        else
            newInstance.axleConnector = AxleConnector.DefaultClosedPort;
    }

    public override void OnBuild(MachineInstanceRef<PowerGeneratorInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        // Update Power after first 'SimUpdate' is called. This prevents settings running on 0 time passed
        SimUpdateCallTimingAction simUpdateCallTimingAction = new SimUpdateCallTimingAction((deltaTime) =>
        {
            // The callback captures instRef, so it acts on the built instance when the scheduled
            // action fires.
            instRef.RunEarlyPowerSetting();

            // Only update sound on build
            instRef.CallOnCrankStateChange();
        }, instRef, SaveStateManager.luaAccessableBuildings, 1);
    }

    public override void OnDeconstruct(ref PowerGeneratorInstance erasedInstance)
    {
        // Built from this definition's current instListRef and instanceIndex, identifying the
        // machine being erased.
        MachineInstanceRef<PowerGeneratorInstance> instRef = new MachineInstanceRef<PowerGeneratorInstance>(instListRef, instanceIndex);

        // Ports are disconnected while their lists are still reachable through funcStruct, before
        // the lists are pushed onto the shared static stacks and funcStruct is cleared.
        foreach (var port in erasedInstance.funcStruct.visibleAxleConnectors)
            port.DisconnectAll(instRef, nearbyMachine);
        foreach (var port in erasedInstance.funcStruct.overlapAxleConnectors)
            port.DisconnectAll(instRef, nearbyMachine);

        FunctionContainerForMachineInstance<PowerGeneratorInstance>.visibleAxleConnectorsStack.Push(erasedInstance.funcStruct.visibleAxleConnectors);
        FunctionContainerForMachineInstance<PowerGeneratorInstance>.overlapAxleConnectorsStack.Push(erasedInstance.funcStruct.overlapAxleConnectors);
        erasedInstance.funcStruct.Clear();
    }

    public override void RotateBy(ref PowerGeneratorInstance inst, int amount)
    {
        MachineInstanceRef<PowerGeneratorInstance> instRef = new MachineInstanceRef<PowerGeneratorInstance>(instListRef, instanceIndex);

        // Every connection is dropped before base.RotateBy changes the orientation the connections
        // were made under.
        foreach (var port in inst.funcStruct.visibleAxleConnectors)
            port.DisconnectAll(instRef, nearbyMachine);
        foreach (var port in inst.funcStruct.overlapAxleConnectors)
            port.DisconnectAll(instRef, nearbyMachine);

        base.RotateBy(ref inst, amount);
    }

    public override void CacheUpdateDelegates()
    {
        // Hooks this type's static visual, transform and hologram functions into the shared update
        // path; the rotate-scale hook is the blank helper.
        UpdateDelWrapper = new DelWrapper { UpdateStateVisualsFunc = UpdateStreamedVisuals };
        UpdateTransformsFunc = UpdateTransforms;
        SyncHologramTransform = SyncHologramTransformForCrankGenerator;
        TransRotScaleStreamedVisuals = HelperFunctions.TransRotScaleBlank<PowerGeneratorInstance>;
    }

    public static void UpdateStreamedVisuals(
            ref PowerGeneratorInstance inst,
            Span<Matrix4x4> dynamicLocalMatrices,
            ref StreamedMachineData<PowerGeneratorInstance, PowerGeneratorDefinition> streamedData,
            float dt)
    {
        streamedData.curGpuiTransform.DynamicLocalScale = Vector3.one;
        streamedData.SetMaterialIndex(streamedData.CurrentVariant);
        // Completes the group's job handle before writing the matrix, so no scheduled job still
        // uses the data.
        streamedData.machineGroupStreamedData.jobSafetyHandle.Complete();
        // Only one dynamic matrix is written: the visual translation, with no rotation and unit
        // scale.
        dynamicLocalMatrices[0] = Matrix4x4.TRS(inst.GetVisTransform(), Quaternion.identity, Vector3.one);
    }

    public static void UpdateTransforms(
            ref PowerGeneratorInstance inst,
            ref StreamedMachineData<PowerGeneratorInstance, PowerGeneratorDefinition> streamedData)
    {
        // Copies grid info and the current translation into the streamed data each call.
        streamedData.gridInfo = inst.gridInfo;
        streamedData.translation = inst.TransientGridTransformTranslation();
    }

    public static void SyncHologramTransformForCrankGenerator(StreamedHologramData holo, ref GridInfo grid)
    {
        // Only StreamedHologramData is handled; other streamed data is left unchanged.
        if (holo.streamedData.TryGetT(out StreamedHologramData smooth))
        {
            float4 finalQuaternion;

            // When aligned, the port direction's axle rotation is applied relative to the grid
            // rotation; otherwise the plain grid rotation is used.
            if (IsCrankGeneratorAlignedWithAxlePort(ref grid, holo.builderInfo, out var portIndex, out var length, out _))
                finalQuaternion = ConveyorDefinition.MakeChildRelativeToParentRotation(grid.GridRotation, BuildDirection.North.GetWorldDirFromIndex(portIndex).ToAxlePortQuaternion());
            else
                finalQuaternion = grid.GridRotation;

            smooth.AddPos(grid.TransientAlignmentData.worldSpaceOrigin);
            smooth.curGpuiTransform.DynamicLocalScale = Vector3.one;
            smooth.curGpuiTransform.DynamicLocalRotation = finalQuaternion.ToUnity();
            // When not aligned, portIndex and length are both 0, so the preview's connector 0 is
            // set to length 0.
            holo.genericHologramRef.ExecuteSafe(r => r.SetConnectorLength(portIndex, length));
        }
    }

    public static bool IsCrankGeneratorAlignedWithAxlePort(ref GridInfo gridInfo, BuilderInfo type, out int portIndex, out int length, out MachineTypeEnum machineType)
    {
        // Outputs start at neutral values so every false return leaves them defined.
        portIndex = 0;
        length = 0;
        machineType = MachineTypeEnum.None;

        // Without alignment data there is no port to align with.
        if (!gridInfo.TransientAlignmentData.myAlignmentType)
            return false;

        // Only the first alignment entry on each side is considered.
        var gridInfoPort = gridInfo.TransientAlignmentData.otherAlignmentIndices[0];
        var machineGridInfo = gridInfo.TransientAlignmentData.myAlignmentIndices[0];
        var connectionInfo = BuildController.GetAxlePortConnectionInfo(0, ref machineGridInfo);
        // Non-elbow ports get 1 added to their stored length. Example: port length 2 on a straight
        // group gives 3, but on an elbow stays 2.
        int lengthModifier = connectionInfo.groupType == AxlePortConnectionGroupType.Elbow ? 0 : 1;
        length = connectionInfo.port.axlePortResource.length + lengthModifier;

        // Valid generator alignment, but not for a new generator being built
        if (connectionInfo.port.axlePortResource.type != AxlePortType.Direct || type.buildableType != BuildableType.NoneBuilding && connectionInfo.port.axlePortResource.length >= MAX_AXLE_LENGTH)
            return false;

        // Outputs are filled only on success; portIndex is the other side's alignment index.
        machineType = connectionInfo.machine.machineType;
        portIndex = gridInfoPort;
        return true;
    }

    [System.Serializable]
    public class ExtraGeneratorSaveData
    {
        public int fuelType;
        public float fuelLeft;
        public float powerDuration;
    }

    public override void SaveStateData(ref PowerGeneratorInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        var extraData = new ExtraGeneratorSaveData();
        // A generator that never burned fuel has no fuel info yet; -1 stands for none.
        extraData.fuelType = inst.currentFuelInfo == null ? -1 : inst.currentFuelInfo.UniqueId;

        // Stores the remaining fuel as the absolute amount LoadStateData reads back. It is never
        // below 0.
        extraData.fuelLeft = Mathf.Max(inst.fuelLeft, 0);
        // Remaining run time, which LoadStateData restores only when above 0.
        extraData.powerDuration = inst.curPowerDuration;

        // The extra fields travel as one JSON string inside the buildable save.
        saveData.extraData = JsonUtility.ToJson(extraData);
    }

    public override void LoadStateData(ref PowerGeneratorInstance inst, in SaveState.BuildableSaveData saveData)
    {
        // A save without extra data keeps the state InitInstance set.
        if (string.IsNullOrEmpty(saveData.extraData))
            return;

        var saveExtra = JsonUtility.FromJson<ExtraGeneratorSaveData>(saveData.extraData);

        // A save with no duration left, or a fuel generator's save with no fuel, keeps the freshly
        // initialized state, meaning no fuel and stopped. A crank generator runs without fuel.
        if ((saveExtra.fuelLeft <= 0 && !inst.isCrankDriven) || saveExtra.powerDuration <= 0)
            return;

        // hasFuel comes from the saved amount, not the inventory. The fuel type is looked up by
        // the saved id, which is -1 when none was recorded.
        inst.currentFuelInfo = ResourceInfo.GetInfo(saveExtra.fuelType);
        inst.hasFuel = saveExtra.fuelLeft > 0;
        inst.fuelLeft = saveExtra.fuelLeft;
        inst.curPowerDuration = saveExtra.powerDuration;
    }
}
