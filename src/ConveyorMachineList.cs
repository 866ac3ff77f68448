/*
 * Keeps every conveyor instance of one definition, moves belts and hubs each fixed tick, and turns
 * their state into matrices for GPU instancing. Add and Destroy keep two index sets in step with
 * the instance array. The first numActiveBelts entries of beltProcessOrder hold belts, and hubs
 * sit at the tail of hubsToProcess from firstHubIndex to the end. UpdateAll walks the belts in
 * that order, refreshing each shape, moving its resources and handing the front resource to the
 * next belt. Hub code picks inputs and outputs round-robin through nextTakeIndex and
 * nextGiveIndex. needRefreshBeltOrder, set by Add and Destroy and cleared by UpdateAll, decides
 * whether DetermineUpdateMode resends all meshes or only the dynamic ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;

public partial class ConveyorMachineList : MachineInstanceList<ConveyorInstance, ConveyorDefinition>
{
    public const float MIN_RESOURCE_SEPARATION = 0.42f;

    /// <summary>
    /// Indices into a vertical belt's localDynamicMatrices for its six moving pieces; each quarter
    /// of the animation cycle gives some of them rotations and sets the rest to ZERO_MATRIX.
    /// </summary>
    public const int VERT_BOT_INP_OFFSET = 0;
    public const int VERT_BOT_OUT_OFFSET = 1;
    public const int VERT_MID_UP_OFFSET = 2;
    public const int VERT_MID_DWN_OFFSET = 3;
    public const int VERT_TOP_INP_OFFSET = 4;
    public const int VERT_TOP_OUT_OFFSET = 5;

    public const int VERT_MAP_MID_RIGHT_OFFSET = 2;
    public const int VERT_MAP_MID_LEFT_OFFSET = 1;
    public const int VERT_MIDDLE_PLATFORM_INDEX = 0;


    //Per fixed frame variables

    public bool needRefreshBeltOrder = true;
    /// <summary>
    /// Length of the live prefix of beltProcessOrder; Add writes the new belt at this position, and
    /// Destroy shrinks it and puts -1 in the freed slot.
    /// </summary>
    public int numActiveBelts = 0;


    public const int VERT_COLL_BOT = 0;
    public const int VERT_COLL_MID = 1;
    public const int VERT_COLL_TOP = 2;

    /// <summary>
    /// Instance indices of belts in tick order; Init fills it with 0 to actualSize-1, and
    /// ReorderBelts sorts only the live prefix.
    /// </summary>
    public int[] beltProcessOrder;

    /// <summary>
    /// Hubs occupy hubsToProcess from firstHubIndex to the end, and the range grows downward: with
    /// actualSize 8 and two hubs added, firstHubIndex is 6 and slots 6 and 7 hold them.
    /// </summary>
    public int firstHubIndex;
    public int numActiveHubs = 0;
    public int[] hubsToProcess;

    public List<ResVisualData>[] resVisuals;

    /// <summary>
    /// Keeps ReorderBeltsHelper from visiting a belt twice; ReorderBelts clears it.
    /// </summary>
    public readonly HashSet<int> visitedBelts = new HashSet<int>();

    /// <summary>
    /// One pending hub hand-over from TickHubInput: connIndex is the hub input slot, and resIndex
    /// is the resource to remove, or -1 to set the neighbour's input slot to Output instead.
    /// </summary>
    [Serializable]
    public struct HubInputCandidate
    {
        public int connIndex;
        public int resIndex;
        public float score;
    }

    /// <summary>
    /// Sized to actualSize in Init; TickHubInput fills at most two entries per call.
    /// </summary>
    public HubInputCandidate[] hubInputCandidates;

    //Interactions with meshes

    public static readonly Matrix4x4 ZERO_MATRIX = new Matrix4x4(new Vector4(0f, 0f, 0f, 0f),
        new Vector4(0f, 0f, 0f, 0f), new Vector4(0f, 0f, 0f, 0f), new Vector4(0f, 0f, 0f, 0f));

    /// <summary>
    /// Empty for conveyors, so nothing from this list is carried into newList, whatever
    /// keepVisualsData is.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CopyTo(MachineInstanceList<ConveyorInstance, ConveyorDefinition> newList,
        bool keepVisualsData)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init(ConveyorDefinition machineDef)
    {
        // The base call sets actualSize, which every array below is sized from; firstHubIndex
        // equal to actualSize means an empty hub range.
        base.Init(machineDef);

        beltProcessOrder = new int[actualSize];
        firstHubIndex = actualSize;
        hubsToProcess = new int[actualSize];
        resVisuals = new List<ResVisualData>[actualSize];
        hubInputCandidates = new HubInputCandidate[actualSize];
        for (var i = 0; i < actualSize; i++)
        {
            resVisuals[i] = new List<ResVisualData>();
            beltProcessOrder[i] = i;
        }

        needRefreshBeltOrder = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineInstanceRef<ConveyorInstance> Add(ref ConveyorInstance newObj, uint newID)
    {
        // base.Add stores the instance; the ref taken from list lets the setup below edit the
        // stored copy rather than newObj.
        var t = base.Add(ref newObj, newID);

        ref var added = ref list[t.instIndex];

        // Every slot starts aimed at the cell in front of the piece: origin (3,0,5) with no
        // rotation gives voxel (3,0,6).
        added.hubConns = new ConveyorConnection[added.myDef.numOutput];
        added.hubStates = new ConveyorInstance.HubConnType[added.myDef.numStates];
        for (var i = 0; i < added.myDef.numOutput; i++)
        {
            added.hubConns[i] = new ConveyorConnection();
            added.hubConns[i].voxel = added.gridInfo.originGridCoord +
                                      (added.gridInfo.rotation * Vector3.forward).RoundToVoxel();
        }

        // Reads the list's own definition; when it requires a hub input, slot 0 starts as Input in
        // both hubConns and hubStates.
        if (myDef.requireHubToInput)
        {
            added.hubConns[0].state = ConveyorInstance.HubConnType.Input;
            added.hubStates[0] = ConveyorInstance.HubConnType.Input;
        }

        // Shape and hub state are settled before the instance is placed into an order array.
        added.RefreshShape(true);
        added.RefreshHub();

        needRefreshBeltOrder = true;

        // Hubs go just below the current hub range, belts at the end of the live belt prefix.
        if (added._myDef.myBeltNumberType == ConveyorDefinition.BeltNumber.Hub)
        {
            hubsToProcess[firstHubIndex - 1] = t.instIndex;
            
            firstHubIndex--;
            numActiveHubs++;
        }
        else
        {
            beltProcessOrder[numActiveBelts] = t.instIndex;
            numActiveBelts++;
        }

        needRefreshBeltOrder = true;

        return t;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Destroy(int index, uint instance, bool showEraseAnimation = true)
    {
        // The definition is captured before base.Destroy because the hub-or-belt choice below
        // needs it after the slot is released.
        ref var curletInst = ref list[index];
        var mydef = curletInst._myDef.forReference;

        base.Destroy(index, instance, showEraseAnimation);

        if (mydef.myBeltNumberType == ConveyorDefinition.BeltNumber.Hub)
        {
            // numActiveHubs + firstHubIndex - 1 is the last slot of the hub range; it is marked
            // -1, and the array returned by OnConveyorDestroyed replaces hubsToProcess before the
            // range shrinks from below.
            hubsToProcess[numActiveHubs + firstHubIndex - 1] = -1;
            hubsToProcess = OnConveyorDestroyed(firstHubIndex, hubsToProcess);
            
            firstHubIndex++;
            numActiveHubs--;
        }
        else
        {
            // The live belt prefix shrinks first, so numActiveBelts now indexes the freed slot.
            numActiveBelts--;
            beltProcessOrder[numActiveBelts] = -1;

            // If any other instance has a connection whose conv points at the removed index, the
            // tick order is flagged for rebuilding; one match is enough.
            for (var i = 0; i < actualSize; i++)
                if (i != index && list[i].hubConns.Any(x => x.conv.index == index))
                {
                    //order might not be valid since the conveyor that was removed was fetching resources from this one
                    needRefreshBeltOrder = true;
                    break;
                }

            beltProcessOrder = OnConveyorDestroyed(numActiveBelts, beltProcessOrder);
        }

        // RefreshVisualPositions runs once for each hub still connected to the removed index, and
        // each run walks every hub.
        for (var i = 0; i < actualSize; i++)
            if (i != index && list[i].myDef.myBeltNumberType == ConveyorDefinition.BeltNumber.Hub &&
                list[i].hubConns.Any(x => x.conv.index == index))
                RefreshVisualPositions();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ITypedStreamedMachineInstance<ConveyorInstance, ConveyorDefinition> GenerateData(int instIndex)
    {
        // Builds a snapshot for streaming: curResPositions is cloned into a new array, while
        // hubConns and hubStates are the same arrays the instance holds, so later changes to them
        // show in the snapshot.
        return new StreamedConveyorData()
        {
            myDef = list[instIndex].myDef,
            curInstIndex = instIndex,
            refVal = list[instIndex].commonInfo.myMachineId,
            gridInfo = list[instIndex].gridInfo,
            powerInfo = list[instIndex].powerInfo,
            commonInfo = list[instIndex].commonInfo,
            beltSpeed = list[instIndex].beltSpeed,
            beltShape = list[instIndex].beltShape,
            isRamp = list[instIndex].isRamp,
            myLength = list[instIndex].myLength,
            outputPosition = list[instIndex].outputPosition,
            curResCount = list[instIndex].curResCount,
            curResPositions = (ResTransportData[])list[instIndex].curResPositions.Clone(),
            changedShape = list[instIndex].changedShape,
            beltIndexWithHeights = list[instIndex].beltIndexWithHeights,
            beltIndex = list[instIndex].beltIndex,
            numBelts = list[instIndex].numBelts,
            buildBackwards = list[instIndex].buildBackwards,
            hubConns = list[instIndex].hubConns,
            hubStates = list[instIndex].hubStates,
            nextTakeIndex = list[instIndex].nextTakeIndex,
            nextGiveIndex = list[instIndex].nextGiveIndex,
            inputBottom = list[instIndex].inputBottom,
            verticalHeight = list[instIndex].verticalHeight,
            topYawRot = list[instIndex].topYawRot,
            mainOutputRef = list[instIndex].mainOutputRef,
            mainInputRef = list[instIndex].mainInputRef,
            rot = list[instIndex].gridInfo.rotation,
            beltTransform = list[instIndex].gridInfo,
            index = instIndex,
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {

        // list is read once into a local, and the refs below point into that array.
        var curList = list;
        // Only the first numActiveBelts entries are belts; hubs are kept in hubsToProcess.
        var numToDo = numActiveBelts;
        for (var i = 0; i < numToDo; i++)
        {
            ref var beltInst = ref curList[beltProcessOrder[i]];
            // Before the shape refresh, hubConns is replaced with the array held by
            // hubConnsToBelts at the same index, so shape and movement see those connections.
            beltInst.hubConns = hubConnsToBelts[beltProcessOrder[i]].hubConns;

            beltInst.RefreshShape();

            if (shouldElapseTime)
            {
                // Movement always uses Time.fixedDeltaTime, and only when shouldElapseTime is set;
                // a pass without it still refreshes shapes.
                TickMovementOnBelt(ref beltInst, Time.fixedDeltaTime);
            }
        }

        // After a refresh the hub range is set again to the active hubs at the end of the array.
        if (isRefresh) firstHubIndex = actualSize - numActiveHubs;

        // Cleared after every pass, so the next DetermineUpdateMode picks DynamicMeshes unless an
        // Add or Destroy sets it again or its other checks apply.
        needRefreshBeltOrder = false;
    }

    //Called to ensure all belts line up visually when they are constructed,
    // for instance, if they are on a slope or [not implemented] an inserter taking resources off of it.
    [MethodImpl(MethodImplOptions.NoInlining)] 
    public void RefreshVisualPositions()
    {
        // Walks the hub range; each entry is an instance index into list.
        var list = this.list;
        for (var i = firstHubIndex; i < list.Length; i++)
        {
            ref var belt = ref list[hubsToProcess[i]];
            
            // A hub whose give cursor has reached its resource count has nothing to place and is
            // skipped.
            if (belt.nextGiveIndex == belt.curResCount)
                continue;

            // minPos is one tick of entry travel plus a share of spacing: maxResource 4, beltSpeed
            // 2, fixedDeltaTime 0.02 and minVelocityPercentAtEntry 0.5 give 0.065 + 0.02 = 0.085.
            var offset = 0.26f / belt.myDef.maxResource;
            var minPos = belt.beltSpeed * Time.fixedDeltaTime * belt.myDef.minVelocityPercentAtEntry + offset;
            
            // Each Output slot's pos is moved back by GetSpacingAfter() minus minPos.
            for (var j = 0; j < belt.hubConns.Length; j++)
                if (belt.hubStates[j] == ConveyorInstance.HubConnType.Output)
                    belt.hubConns[j].pos -= belt.GetSpacingAfter() - minPos;
            
            ConveyorConnection conv2 = null;
            // The lookup runs only when the give slot has a belt; otherwise conv2 stays null and
            // the step below is skipped.
            if(belt.hubConns[belt.nextGiveIndex].conv != null)
                belt.FindConnectionBeltsUsingDirectLookup(
                belt.gridInfo.originGridCoord,
                belt.hubConns[belt.nextGiveIndex].conv.gridInfo.originGridCoord,
                out _,
                out conv2);

            // When that neighbour was found and the give slot's pos is exactly 0, the neighbour's
            // slot facing this hub's origin is set to None; only the first matching slot changes.
            if (conv2 != null && belt.hubConns[belt.nextGiveIndex].pos == 0)
            {
                ref var belt2 = ref hubConnsToBelts[conv2.conv.index];
                for (var j = 0; j < belt2.hubConns.Length; j++)
                    if (belt2.hubConns[j].voxel == belt.gridInfo.originGridCoord)
                    {
                        belt2.hubStates[j] = ConveyorInstance.HubConnType.None;
                        break;
                    }
            }

            // Each hub then takes its inputs for this tick.
            TickHubInput(ref belt, Time.fixedDeltaTime);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ScheduleJobsToPushGPUData(ConveyorDefinition resourceType,
        GPUI_Manager.MachineGpuiUpdateType updateMode, ref StreamedMatrixData streamedMatrixData,
        NativeArray<JobHandle> inputDependencies)
    {

        // Construction animation data is built only while machines under construction are drawn;
        // otherwise it stays zero.
        var constructionAnimationData = (float4) 0;
        if (shouldDrawMachinesInConstruction)
            constructionAnimationData =
                ConstructAndScheduleJobForConstructionAnimationData(ref streamedMatrixData, inputDependencies);

        var extraData = 0f;
        var otherJob = inputDependencies[0];
        // Picks the matrix job by belt kind; each job runs over numToIterate in batches of 32
        // after inputDependencies[0], and kinds not listed keep inputDependencies[0] as otherJob.
        switch (resourceType.myBeltNumberType)
        {
            case ConveyorDefinition.BeltNumber.FlatAndRamp:
                otherJob = new UpdateConveyorPositionsJob
                {
                    localDynamicMatrices = streamedMatrixData.localDynamicMatrices,
                    worldMatrices = streamedMatrixData.worldMatrices,
                    colliderVisibilities = streamedMatrixData.visData
                        .colliderVisibilities //send this one instead of the other since it's dynamic
                }.Schedule(streamedMatrixData.numToIterate, 32, inputDependencies[0]);
                break;

            case ConveyorDefinition.BeltNumber.Hub:
            case ConveyorDefinition.BeltNumber.FlatAndRampAndHub:
                // For hub kinds, StaticMeshes and None schedule no job here; DynamicMeshes keeps
                // only the dynamic world update, and AllMeshes also schedules
                // UpdateConveyorPositionsJob.
                switch (updateMode)
                {
                    case GPUI_Manager.MachineGpuiUpdateType.AllMeshes:
                    case GPUI_Manager.MachineGpuiUpdateType.DynamicMeshes:
                    {
                        var dynamicUpdates = new ConveyorDynamicWorldUpdate
                        {
                            hubConnsToBelts = hubConnsToBelts,
                            localDynamicMatrices = streamedMatrixData.localDynamicMatrices,
                            moverOffsets = streamedMatrixData.dynamicMachineData.floatData,
                            worldMatrices = streamedMatrixData.worldMatrices,
                            colliderVisibilities = streamedMatrixData.visData.colliderVisibilities,
                            visData = this
                        }.Schedule(streamedMatrixData.numToIterate, 32, inputDependencies[0]);
                        if (updateMode == GPUI_Manager.MachineGpuiUpdateType.DynamicMeshes)
                        {
                            otherJob = dynamicUpdates;
                            break;
                        }

                        new UpdateConveyorPositionsJob
                        {
                            localDynamicMatrices = streamedMatrixData.localDynamicMatrices,
                            worldMatrices = streamedMatrixData.worldMatrices,
                            colliderVisibilities = streamedMatrixData.visData
                                .colliderVisibilities //send this one instead of the other since it's dynamic
                        }.Schedule(streamedMatrixData.numToIterate, 32, inputDependencies[0]);
                        otherJob = dynamicUpdates;
                        break;
                    }
                }

                break;
        }

        // When the definition has an elongation mesh, the construction progress in w becomes a
        // height scale in extraData, and the construction data sent below is zeroed.
        if (resourceType.gpuiData.dynamicMachineElongationUpdateData.myMesh != null)
        {
            extraData = GetDynamicHeightScale(resourceType.gpuiData.dynamicMachineElongationUpdateData.myMesh,
                constructionAnimationData.W());
            constructionAnimationData = 0f;
        }

        // The chosen job must finish before its matrices are copied and sent from the main thread.
        otherJob.Complete();
        var gpuiData = resourceType.gpuiData;

        switch (updateMode)
        {
            // AllMeshes sends the dynamic set for all numToIterate instances, then narrows
            // numToIterate to 1, zeroes the first world matrix and sends the static set; the
            // caller's streamedMatrixData keeps numToIterate at 1 afterwards.
            case GPUI_Manager.MachineGpuiUpdateType.AllMeshes:
                new CopyGpuiMatrixData() //copy to the _staticMeshMatrices array.
                {
                    worldMatrices = streamedMatrixData.worldMatrices,
                    extendoData = streamedMatrixData.extendoData,
                }.Schedule(streamedMatrixData.num, 32, inputDependencies[0]).Complete();
                gpuiData.cachedManager.LoadLocalMatricesFromBufferOnCpu();

                //don't use arrays since there are too many conveyors for that
                SendGpuiWorldMatricesForMachine(streamedMatrixData.numToIterate, streamedMatrixData.worldMatrices,
                    Vector4.zero, gpuiData.DynamicData);
                SendGpuiLocalMatricesForMachine(streamedMatrixData.numToIterate,
                    streamedMatrixData.localDynamicMatrices, constructionAnimationData,
                    Matrix4x4.identity, extraData, gpuiData.DynamicData);

                streamedMatrixData.numToIterate = 1;
                //set it to literally nothing, so when CopyGpuiMatrixData is ran it doesn't overwrite...
                // note that only works if the same conveyor's id isn't reused in the same update.
                streamedMatrixData.worldMatrices[0] = ZERO_MATRIX;
                new CopyGpuiMatrixData()
                {
                    worldMatrices = streamedMatrixData.worldMatrices,
                    extendoData = streamedMatrixData.extendoData,
                }.Schedule(streamedMatrixData.numToIterate, 32, inputDependencies[0]).Complete();
                gpuiData.cachedManager.LoadLocalMatricesFromBufferOnCpu();

                SendGpuiWorldMatricesForMachine(streamedMatrixData.numToIterate, streamedMatrixData.worldMatrices,
                    Vector4.zero, gpuiData.StaticData);
                SendGpuiLocalMatricesForMachine(streamedMatrixData.numToIterate,
                    streamedMatrixData.localStaticMatrices, constructionAnimationData,
                    Matrix4x4.identity, extraData, gpuiData.StaticData);

                break;
            // DynamicMeshes sends only the dynamic set and leaves static meshes as they were.
            case GPUI_Manager.MachineGpuiUpdateType.DynamicMeshes:
                new CopyGpuiMatrixData() //copy to the _staticMeshMatrices array.
                {
                    worldMatrices = streamedMatrixData.worldMatrices,
                    extendoData = streamedMatrixData.extendoData,
                }.Schedule(streamedMatrixData.num, 32, inputDependencies[0]).Complete();
                
                gpuiData.cachedManager.LoadLocalMatricesFromBufferOnCpu();
                //don't use arrays since there are too many conveyors for that
                SendGpuiWorldMatricesForMachine(streamedMatrixData.numToIterate, streamedMatrixData.worldMatrices,
                    Vector4.zero, gpuiData.DynamicData);

                SendGpuiLocalMatricesForMachine(streamedMatrixData.numToIterate,
                    streamedMatrixData.localDynamicMatrices, constructionAnimationData,
                    Matrix4x4.identity, extraData, gpuiData.DynamicData);
                break;
            // StaticMeshes sends only the static set; None matches no case and sends nothing.
            case GPUI_Manager.MachineGpuiUpdateType.StaticMeshes:
                new CopyGpuiMatrixData() //copy to the _staticMeshMatrices array.
                {
                    worldMatrices = streamedMatrixData.worldMatrices,
                    extendoData = streamedMatrixData.extendoData,
                }.Schedule(streamedMatrixData.num, 32, inputDependencies[0]).Complete();
                gpuiData.cachedManager.LoadLocalMatricesFromBufferOnCpu();
                SendGpuiWorldMatricesForMachine(streamedMatrixData.numToIterate, streamedMatrixData.worldMatrices,
                    Vector4.zero, gpuiData.StaticData);
                SendGpuiLocalMatricesForMachine(streamedMatrixData.numToIterate,
                    streamedMatrixData.localStaticMatrices, constructionAnimationData,
                    Matrix4x4.identity, extraData, gpuiData.StaticData);
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AddCollider(int addedColliderIndex, Span<Matrix4x4> worldMatrices)
    {
        // After the base adds the collider, every later slot owned by the same machine gets its
        // ownerId: with the machine starting at 10, the next at 14 and collider 10 added, slots 11
        // to 13 get the instance id; the last machine runs up to firstInactiveColliderIndex.
        base.AddCollider(addedColliderIndex, worldMatrices);
        var kvp = GetGPUDataForCollider(addedColliderIndex);
        var colliders = GPUI_Collider_Holder.GetActiveCollidersOfTypeStatic();
        if (kvp.machineIndex != -1)
            for (var i = addedColliderIndex + 1;
                 i < (kvp.machineIndex == colliders.Length - 1
                     ? firstInactiveColliderIndex
                     : colliders[kvp.machineIndex + 1].MachineColliderStartIndex);
                 i++)
                sharedColliderData[i] = new GPUI_Collider_Holder.SharedColliderData()
                {
                    ownerId = kvp.instanceId,
                };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override GPUI_Manager.MachineGpuiUpdateType DetermineUpdateMode()
    {
        // The checks run in order and later ones win: the flag chooses AllMeshes or DynamicMeshes,
        // a startNumToSimulate of zero gives None, and startNumToSimulate below firstHubIndex
        // forces AllMeshes. So startNumToSimulate 0 with firstHubIndex 8 gives AllMeshes, and None
        // holds only while firstHubIndex is 0 or less.
        var mode = needRefreshBeltOrder
            ? GPUI_Manager.MachineGpuiUpdateType.AllMeshes
            : GPUI_Manager.MachineGpuiUpdateType.DynamicMeshes;
        if (startNumToSimulate == 0)
            mode = GPUI_Manager.MachineGpuiUpdateType.None;
        if (startNumToSimulate < firstHubIndex)
            mode = GPUI_Manager.MachineGpuiUpdateType.AllMeshes;
        return mode;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateGpuiFunction(ref ConveyorInstance curInst,
        ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> visData, float dt,
        GPUI_Manager.MachineGpuiUpdateType updateMode, Span<Matrix4x4> localDynamicMatrices)
    {
        // Fills curInst's local matrices by belt kind, and kinds not listed are left unchanged.
        // Expressions such as Time.fixedTime % 360 * beltSpeed take the remainder first and then
        // scale.
        var resourceType = visData.definition;
        var quat = (Quaternion) curInst.gridInfo.rotation;
        var position = (Vector3) curInst.gridInfo.originGridCoord;


        switch (resourceType.myBeltNumberType)
        {
            case ConveyorDefinition.BeltNumber.VerticalMiddle:
                // The middle platform spins about up at myRotationSpeed degrees per second of
                // fixed time, with time wrapped at 360 first.
                localDynamicMatrices[VERT_MIDDLE_PLATFORM_INDEX] = Matrix4x4.Rotate(
                    Quaternion.Euler(Vector3.up * (Time.fixedTime % 360f) * visData.definition.myRotationSpeed));
                break;
            case ConveyorDefinition.BeltNumber.FlatAndRamp:
                // The scroll offset grows with fixed time, and ramps divide it by π/2. This case
                // writes into visData's own matrix array, not the localDynamicMatrices span.
                var offset = Time.fixedTime * curInst.beltSpeed * visData.definition.myScrollSpeed;
                if (curInst.isRamp) offset /= Mathf.PI / 2f;
                // x is positive when buildBackwards and negative otherwise; both y forms reduce to
                // half of myLength / BELT_RAMP_LENGTH because the lerp factor is 0.5 either way.
                visData.localDynamicMatrices[0] = Matrix4x4.Translate(curInst.buildBackwards
                    ? new Vector3(offset,
                        Mathf.Lerp(0, curInst.myLength / ConveyorInstance.BELT_RAMP_LENGTH, 1f - Mathf.Abs(0.5f)),
                        0)
                    : new Vector3(-offset,
                        Mathf.Lerp(0, curInst.myLength / ConveyorInstance.BELT_RAMP_LENGTH, Mathf.Abs(0.5f)), 0));
                break;
            case ConveyorDefinition.BeltNumber.Hub:
            case ConveyorDefinition.BeltNumber.FlatAndRampAndHub:

                // Zero length returns before the division below, which uses myLength for ramps.
                if (curInst.myLength == 0)
                    break;
                // The phase is time × speed × scroll / length, wrapped to 0..1: fixedTime 10,
                // beltSpeed 1 and myScrollSpeed 0.1 on a non-ramp give 1 / 0.766942 ≈ 1.304, so a
                // phase of ≈ 0.304, or ≈ 0.696 when buildBackwards.
                var currPos = Time.fixedTime * curInst.beltSpeed * visData.definition.myScrollSpeed;
                if (curInst.isRamp) currPos /= curInst.myLength;
                else currPos /= ConveyorInstance.BELT_CURVED_LENGTH;
                currPos %= 1;
                if (curInst.buildBackwards) currPos = 1f - currPos;
                // RunBezier gives the point and rotation at that phase; slot 0 takes the position,
                // and FlatAndRampAndHub also puts the rotation relative to the piece into slot 1.
                curInst.RunBezier(currPos, out var resposition, out var resquat);
                localDynamicMatrices[0] = Matrix4x4.Translate(resposition);
                if (visData.definition.myBeltNumberType == ConveyorDefinition.BeltNumber.FlatAndRampAndHub)
                    localDynamicMatrices[1] = Matrix4x4.Rotate(Quaternion.Inverse(quat) * resquat);

                break;
            case ConveyorDefinition.BeltNumber.Vertical:
                // The stage is the yaw of the piece's rotation combined with a 90-degree-per-shape
                // turn and, past VERTICAL_BELT_HALF_TIME, a 180-degree roll; it selects which
                // quarter of the cycle is drawn.
                var goalQuat = Quaternion.Euler(0f, 90f * (float) curInst.beltShape, 0) * new Quaternion(0.5f, 0.5f,
                    -0.5f, 0.5f);
                var goalRotationQuat = Quaternion.AngleAxis(360f * curInst.inputBottom.ReturnIfTrue(1f, -1f),
                    Vector3.up.Rotate(goalQuat));
                var currentStage =
                    ((goalRotationQuat * curInst.gridInfo.rotation) * Quaternion.Euler(new Vector3(
                        0,
                        0, Time.fixedTime % 360 * curInst.beltSpeed > ConveyorDefinition.VERTICAL_BELT_HALF_TIME ? 180f : 0f))).eulerAngles.y;

                // The quarter bounds are 90.5, 180.5 and 270.5 degrees, so a yaw of exactly 90
                // still counts as the first quarter; pieces not animated in a quarter get
                // ZERO_MATRIX.
                if (currentStage < 90.5f)
                {
                    localDynamicMatrices[VERT_TOP_OUT_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_BOT_INP_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_MID_UP_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_BOT_OUT_OFFSET] = Matrix4x4.Rotate(
                        Quaternion.Euler(0f,
                            (Time.fixedTime % 360 * curInst.beltSpeed) * ConveyorDefinition.BELT_CYLINDER_MULTIPLIER,
                            0));
                    localDynamicMatrices[VERT_MID_DWN_OFFSET] = Matrix4x4.Rotate(
                        Quaternion.Euler(0f,
                            (360f -
                             ((Time.fixedTime % 360 * curInst.beltSpeed -
                               ConveyorDefinition.VERTICAL_BELT_HALF_TIME) * 2f)) %
                            360f * ConveyorDefinition.BELT_CYLINDER_MULTIPLIER * 2f, 0));
                    localDynamicMatrices[VERT_TOP_INP_OFFSET] = ZERO_MATRIX;
                }
                else if (currentStage < 180.5f)
                {
                    localDynamicMatrices[VERT_TOP_OUT_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_BOT_INP_OFFSET] = Matrix4x4.Rotate(
                        Quaternion.Euler(0f, (Time.fixedTime % 360 * curInst.beltSpeed) *
                                              ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                    localDynamicMatrices[VERT_MID_UP_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_BOT_OUT_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_MID_DWN_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_TOP_INP_OFFSET] = ZERO_MATRIX;
                }
                else if (currentStage < 270.5f)
                {
                    localDynamicMatrices[VERT_TOP_OUT_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_BOT_INP_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_MID_UP_OFFSET] = Matrix4x4.Rotate(
                        Quaternion.Euler(0f,
                            ((Time.fixedTime % 360 * curInst.beltSpeed) - ConveyorDefinition.VERTICAL_BELT_HALF_TIME) *
                            2f * ConveyorDefinition.BELT_CYLINDER_MULTIPLIER * 2f, 0));
                    localDynamicMatrices[VERT_BOT_OUT_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_MID_DWN_OFFSET] = Matrix4x4.Rotate(
                        Quaternion.Euler(0f, 360f -
                                             (Time.fixedTime % 360 * curInst.beltSpeed) *
                                             ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                    localDynamicMatrices[VERT_TOP_INP_OFFSET] = ZERO_MATRIX;
                }
                else
                {
                    localDynamicMatrices[VERT_TOP_OUT_OFFSET] = Matrix4x4.Rotate(
                        Quaternion.Euler(0f, ((Time.fixedTime % 360 * curInst.beltSpeed) - 180f) *
                                             ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                    localDynamicMatrices[VERT_BOT_INP_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_MID_UP_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_BOT_OUT_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_MID_DWN_OFFSET] = ZERO_MATRIX;
                    localDynamicMatrices[VERT_TOP_INP_OFFSET] = Matrix4x4.Rotate(
                        Quaternion.Euler(0f, 360f -
                                             ((Time.fixedTime % 360 * curInst.beltSpeed) - 180f) *
                                             ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                }

                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateGpuiFunctionWorldMatrices(ref ConveyorInstance curInst,
        ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> visData, GPUI_Manager gpuiMan,
        GPUI_Manager.MachineGpuiUpdateType updateMode, Span<Matrix4x4> worldMatrices)
    {
        // Only FlatAndRamp and the hub kinds produce world matrices here; other kinds leave
        // worldMatrices unchanged.
        var resourceType = visData.definition;

        switch (resourceType.myBeltNumberType)
        {
            case ConveyorDefinition.BeltNumber.FlatAndRamp:
                int floats;
                Vector4 floatData2;

                // The first dynamicMachineInfo entry names a pooled float block; without one the
                // index is INDEX_UNASSIGNED and the data is zero.
                if (resourceType.gpuiData.dynamicMachineInfo != null &&
                    resourceType.gpuiData.dynamicMachineInfo.Length > 0)
                {
                    floats = resourceType.gpuiData.dynamicMachineInfo[0];
                    floatData2 = gpuiMan.pooledData[floats].floatData;
                }
                else
                {
                    floats = GPUI_Manager.INDEX_UNASSIGNED;
                    floatData2 = new Vector4(0, 0, 0, 0);
                }


                updateGpuiFunctionWorldMatricesInternal(this, ref curInst, floats, floatData2, ref worldMatrices);
                break;
            case ConveyorDefinition.BeltNumber.Hub:
            case ConveyorDefinition.BeltNumber.FlatAndRampAndHub:
                // Hub kinds also pass the position found by FindHubRootPosition as an extra
                // argument.
                FindHubRootPosition(out var hubRoot);
                if (resourceType.gpuiData.dynamicMachineInfo != null &&
                    resourceType.gpuiData.dynamicMachineInfo.Length > 0)
                {
                    floats = resourceType.gpuiData.dynamicMachineInfo[0];
                    floatData2 = gpuiMan.pooledData[floats].floatData;
                }
                else
                {
                    floats = GPUI_Manager.INDEX_UNASSIGNED;
                    floatData2 = new Vector4(0, 0, 0, 0);
                }

                updateGpuiFunctionWorldMatricesInternal(this, ref curInst, floats, floatData2, ref worldMatrices,
                    hubRoot);
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RunWorldMatrixVisualUpdate(float dt, ref VisibilityData changedIndices,
        ref LocalMatrixUpdateData updateData)
    {
        // num advances only for colliders owned by a machine, so localMatricesMemory entries pair
        // with owned colliders in order.
        var num = 0;
        foreach (var t in updateData.collidersToUpdate)
        {
            var indexObj = GetGPUData(t.index);

            if (indexObj.machineIndex == -1)
                continue;

            ref var curInst = ref list[indexObj.instanceId];

            var mem = updateData.localMatricesMemory[num++];
            // The list's own definition selects the case for every collider.
            var resourceType = myDef;

            ref var calculatedMatrices = ref mem.localMatrix;

            ref var transform = ref curInst.gridInfo;
            var quat = (Quaternion) transform.rotation;
            var position = (Vector3) transform.originGridCoord;
            // Single colliders take the per-kind branch; multi-colliders are handled only for
            // FlatAndRampAndHub, using the bezier matrix with the hub root and slot 1.
            if (!t.isMultiCollider)
                switch (resourceType.myBeltNumberType)
                {
                    case ConveyorDefinition.BeltNumber.VerticalMiddle:

                        localDynamicMatrices[VERT_MIDDLE_PLATFORM_INDEX] = Matrix4x4.Rotate(
                            Quaternion.Euler(Vector3.up * (Time.fixedTime % 360f) *
                                             resourceType.myRotationSpeed));
                        calculatedMatrices = Matrix4x4.TRS(position - quat * actualDynamicMachineOffsets[0].position,
                                                 quat, Vector3.one) *
                                             Matrix4x4.Rotate(
                                                 Quaternion
                                                     .Inverse(Quaternion.Euler(
                                                         curInst.gridInfo
                                                             .rotation.eulerAngles) * quat) *
                                                 actualDynamicMachineOffsets[0].rotation
                                             ) * localDynamicMatrices[0];
                        break;
                    case ConveyorDefinition.BeltNumber.FlatAndRamp:
                        var offset = Time.fixedTime * curInst.beltSpeed * resourceType.myScrollSpeed;
                        if (curInst.isRamp) offset /= Mathf.PI / 2f;
                        localDynamicMatrices[0] = Matrix4x4.Translate(curInst.buildBackwards
                            ? new Vector3(offset,
                                Mathf.Lerp(0, curInst.myLength / ConveyorInstance.BELT_RAMP_LENGTH,
                                    1f - Mathf.Abs(0.5f)),
                                0)
                            : new Vector3(-offset,
                                Mathf.Lerp(0, curInst.myLength / ConveyorInstance.BELT_RAMP_LENGTH,
                                    Mathf.Abs(0.5f)), 0));
                        // FlatAndRamp places the scroll translation inside the piece's own
                        // transform.
                        calculatedMatrices = Matrix4x4.TRS(position, quat, Vector3.one) *
                                             localDynamicMatrices[0];
                        break;
                    case ConveyorDefinition.BeltNumber.Hub:
                    case ConveyorDefinition.BeltNumber.FlatAndRampAndHub:
                        // currPos is computed before the zero-length check, and a zero-length hub
                        // leaves calculatedMatrices unset.
                        var currPos = Time.fixedTime * curInst.beltSpeed * resourceType.myScrollSpeed;

                        if (curInst.myLength == 0)
                            break;

                        if (curInst.isRamp) currPos /= curInst.myLength;
                        else currPos /= ConveyorInstance.BELT_CURVED_LENGTH;
                        currPos %= 1;
                        if (curInst.buildBackwards) currPos = 1f - currPos;
                        curInst.RunBezier(currPos, out var resposition, out var resquat);
                        localDynamicMatrices[0] = Matrix4x4.Translate(resposition);
                        if (resourceType.myBeltNumberType == ConveyorDefinition.BeltNumber.FlatAndRampAndHub)
                            localDynamicMatrices[1] = Matrix4x4.Rotate(Quaternion.Inverse(quat) * resquat);
                        // The world matrix comes from CalculateWorldMatricesForBezier for
                        // GetFirst(curInst.index). It is rebuilt from that matrix's translation,
                        // rotation and lossy scale, then multiplied by slot 1 for
                        // FlatAndRampAndHub or slot 0 otherwise.
                        CalculateWorldMatricesForBezier(GetFirst(curInst.index), out _,
                            out var localMatrix);

                        calculatedMatrices = Matrix4x4.TRS(localMatrix.GetColumn(3),
                                localMatrix.rotation, localMatrix.lossyScale) *
                                             localDynamicMatrices
                                                 [resourceType.myBeltNumberType ==
                                                  ConveyorDefinition.BeltNumber.FlatAndRampAndHub
                                                     ? 1
                                                     : 0];
                        break;
                    case ConveyorDefinition.BeltNumber.Vertical:
                        var goalQuat = Quaternion.Euler(0f, 90f * (float) curInst.beltShape, 0) *
                                       new Quaternion(0.5f, 0.5f, -0.5f, 0.5f);
                        var goalRotationQuat = Quaternion.AngleAxis(
                            360f * curInst.inputBottom.ReturnIfTrue(1f, -1f),
                            Vector3.up.Rotate(goalQuat));
                        var currentStage =
                            ((goalRotationQuat * curInst.gridInfo.rotation) *
                             Quaternion.Euler(
                                 new Vector3(0, 0, Time.fixedTime % 360 * curInst.beltSpeed >
                                     ConveyorDefinition
                                         .VERTICAL_BELT_HALF_TIME
                                     ? 180f
                                     : 0f))).eulerAngles.y;

                        // isDisabled inverts the elongation value in each quarter: the first and
                        // last quarters give 1 unless disabled, and the middle two give 1 only
                        // when disabled.
                        var isDisabled = Machine_Vertical_Belt.IsVerticalRendererDisabled(currentStage);

                        ref var elongationData = ref curInst._myDef.gpuiData.dynamicMachineElongationUpdateData;

                        ref var elongationUpdate = ref elongationData.dynamicElongations[0];
                        if (currentStage < 90.5f)
                        {
                            localDynamicMatrices[VERT_TOP_OUT_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_BOT_INP_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_MID_UP_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_BOT_OUT_OFFSET] = Matrix4x4.Rotate(
                                Quaternion.Euler(0f,
                                    Time.fixedTime % 360 * curInst.beltSpeed *
                                    ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                            localDynamicMatrices[VERT_MID_DWN_OFFSET] = Matrix4x4.Rotate(
                                Quaternion.Euler(0f,
                                    (360f - ((Time.fixedTime % 360 * curInst.beltSpeed) -
                                             ConveyorDefinition.VERTICAL_BELT_HALF_TIME) * 2f * 180f) %
                                    360f * ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                            localDynamicMatrices[VERT_TOP_INP_OFFSET] = ZERO_MATRIX;
                            elongationUpdate = isDisabled ? 0f : 1f;
                        }
                        else if (currentStage < 180.5f)
                        {
                            localDynamicMatrices[VERT_TOP_OUT_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_BOT_INP_OFFSET] = Matrix4x4.Rotate(
                                Quaternion.Euler(0f, (Time.fixedTime % 360 * curInst.beltSpeed) *
                                                     ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                            localDynamicMatrices[VERT_MID_UP_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_BOT_OUT_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_MID_DWN_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_TOP_INP_OFFSET] = ZERO_MATRIX;
                            elongationUpdate = isDisabled ? 1f : 0f;
                        }
                        else if (currentStage < 270.5f)
                        {
                            localDynamicMatrices[VERT_TOP_OUT_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_BOT_INP_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_MID_UP_OFFSET] = Matrix4x4.Rotate(
                                Quaternion.Euler(0f,
                                    ((Time.fixedTime % 360 * curInst.beltSpeed) -
                                     ConveyorDefinition.VERTICAL_BELT_HALF_TIME) * 2f *
                                    ConveyorDefinition.BELT_CYLINDER_MULTIPLIER * 2f, 0));
                            localDynamicMatrices[VERT_BOT_OUT_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_MID_DWN_OFFSET] = Matrix4x4.Rotate(
                                Quaternion.Euler(0f, 360f -
                                                     (Time.fixedTime % 360 * curInst.beltSpeed) *
                                                     ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                            localDynamicMatrices[VERT_TOP_INP_OFFSET] = ZERO_MATRIX;
                            elongationUpdate = isDisabled ? 1f : 0f;
                        }
                        else
                        {
                            localDynamicMatrices[VERT_TOP_OUT_OFFSET] = Matrix4x4.Rotate(
                                Quaternion.Euler(0f, ((Time.fixedTime % 360 * curInst.beltSpeed) - 180f) *
                                                     ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                            localDynamicMatrices[VERT_BOT_INP_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_MID_UP_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_BOT_OUT_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_MID_DWN_OFFSET] = ZERO_MATRIX;
                            localDynamicMatrices[VERT_TOP_INP_OFFSET] = Matrix4x4.Rotate(
                                Quaternion.Euler(0f, 360f -
                                                     ((Time.fixedTime % 360 * curInst.beltSpeed) - 180f) *
                                                     ConveyorDefinition.BELT_CYLINDER_MULTIPLIER, 0));
                            elongationUpdate = isDisabled ? 0f : 1f;
                        }

                        // The final matrix uses slot (int)beltShape, plus 6 when inputBottom: a
                        // Clockwise shape with inputBottom set uses slot 7.
                        mem.elongationUpdate = elongationUpdate;
                        calculatedMatrices = Matrix4x4.TRS(position, quat, Vector3.one) *
                                             localDynamicMatrices[
                                                 (int) curInst.beltShape + (curInst.inputBottom ? 6 : 0)];
                        break;
                }
            else if (resourceType.myBeltNumberType == ConveyorDefinition.BeltNumber.FlatAndRampAndHub)
            {
                FindHubRootPosition(out var hubRoot);

                CalculateWorldMatricesForBezier(GetFirst(curInst.index)
                    , out _, out var localMatrix, hubRoot);

                calculatedMatrices = Matrix4x4.TRS(localMatrix.GetColumn(3),
                        localMatrix.rotation, localMatrix.lossyScale) *
                                     localDynamicMatrices[1];
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TickHubInput(ref ConveyorInstance belt, float dt)
    {
        // At most two inputs are served per tick, and no more than the hub slots left after
        // nextTakeIndex: 3 connections, a hub range of 5 and nextTakeIndex 4 give min(2, min(3,
        // 1)) = 1, and a negative count skips the loop.
        var multiConnToTick = Mathf.Min(2,
            Mathf.Min(belt.hubConns.Length, hubsToProcess.Length - firstHubIndex - belt.nextTakeIndex));
        for (var i = 0; i < multiConnToTick; i++)
        {
            // When no valid input exists from the cursor onward, the cursor resets to 0 and this
            // tick's search ends.
            var index = belt.GetValidHubInputIndex(belt.nextTakeIndex);
            if (index == -1)
            {
                belt.nextTakeIndex = 0;
                break;
            }

            // minPos is then raised to at least GetSpacingAfter(), and maxPos uses connection 1 as
            // the next belt only when there is more than one connection.
            var offset = 0.26f / myDef.maxResource;
            var minPos = belt.beltSpeed * dt * myDef.minVelocityPercentAtEntry + offset;

            minPos = minPos.Max(belt.GetSpacingAfter());
            var maxPos = GetMaxPos
            (
                belt.hubConns.Length > 1,
                belt.myLength,
                belt.hubConns.Length > 1 ? belt.hubConns[1] : null
            );

            //Populate data for BLUE connection states, knowing the current belt's details.
            belt.mainInputRef = belt.hubConns[index];
            // The first lookup runs from the input slot's voxel toward the cell behind the hub; an
            // output found there may be swapped by assignHubReferences.
            belt.FindConnectionBeltsUsingDirectLookup(belt.hubConns[index].voxel,
                belt.gridInfo.originGridCoord + (-1 * (belt.gridInfo.rotation * Vector3.forward)).RoundToVoxel(),
                out var inputRef, out var outputRef);
            if (outputRef != null) assignHubReferences(outputRef, ref belt);
            //Populate data for RED connection states, knowing the current belt's details.
            belt.FindConnectionBeltsUsingDirectLookup
            (
                belt.gridInfo.originGridCoord,
                belt.gridInfo.originGridCoord + (belt.gridInfo.rotation * Vector3.forward).RoundToVoxel(),
                out var inputRef2,
                out var outputRef2
            );
            // The second lookup, toward the cell in front of the hub, sets mainOutputRef.
            belt.mainOutputRef = outputRef2;
            // curInputRef prefers the input from the lookup behind, then the one from the lookup
            // in front, and otherwise keeps the chosen slot.
            var curInputRef = belt.mainInputRef; //initialize with known (guaranteed to exist) value
            if (inputRef != null)
                curInputRef = inputRef;
            else if (inputRef2 != null)
                curInputRef = inputRef2;

            // Only flat belts turned exactly 90 degrees of yaw from the hub count, with yaw taken
            // from Atan2 of each forward vector's x and z and rounded to whole degrees. Such a
            // belt becomes outputRef, with its voxel set to its input position, when its backward
            // offset equals the hub origin or its rotation equals the hub's.
            void assignHubReferences(ConveyorConnection r, ref ConveyorInstance hubBelt)
            {
                r.conv = r.conv.Deref();
                if (r.conv.isRamp || r.conv.isVerticalBelt) return;

                var vec = r.conv.gridInfo.rotation * Vector3.forward;
                var hubVec = hubBelt.gridInfo.rotation * Vector3.forward;
                var angle = Mathf.Atan2(hubVec.x, hubVec.z);
                var beginningAngle = Mathf.Atan2(vec.x, vec.z);
                float yawDelta = (int)Mathf.DeltaAngle(beginningAngle * Mathf.Rad2Deg, angle * Mathf.Rad2Deg).Round();

                if (Mathf.Abs(yawDelta) == 90f)
                {
                    r.conv = r.conv.ToMachineRef<ConveyorInstance, ConveyorDefinition>()
                        .GetMachineList().FastGetConveyorInstance(r.conv);
                    r.voxel = r.conv.GetInputPosition();
                    if ((-1 * (r.conv.gridInfo.rotation * Vector3.forward)).RoundToVoxel() ==
                        hubBelt.gridInfo.originGridCoord)
                        outputRef = r;
                    else if (r.conv.gridInfo.rotation == hubBelt.gridInfo.rotation)
                        outputRef = r;
                }
            }

            ResTransportData res = default;
            try
            {
                // Without an output belt, res is the resource at the valid output slot from
                // nextGiveIndex, and any exception leaves res at default; with one, numBelts is
                // set to 0.
                if (outputRef == null)
                    res = belt.curResPositions[belt.GetValidHubOutputIndex(belt.nextGiveIndex)];
                else
                    belt.numBelts = 0;
            }
            catch (Exception e)
            {
                // ignored
            }

            // resIndex is nextGiveIndex when no output belt was found, otherwise -1.
            var candidate =
                new HubInputCandidate
                {
                    connIndex = index,
                    resIndex = outputRef == null ? belt.nextGiveIndex : -1
                };


            var costMethod1 = outputRef == null ? EvaluateNormalRes(candidate, res) : 1000; //if already active
            var costMethod2 = outputRef != null ? EvaluateOutputRes(candidate, outputRef, inputRef) : 1000; //if RED

            hubInputCandidates[i] = candidate;

            // The cursor moves past the served slot so the next call starts after it.
            belt.nextTakeIndex = index + 1;
        }

        for (var i = 0; i < multiConnToTick; i++)
        {
            void removeResAtFunc(HubInputCandidate j)
            {
                // Applies a candidate to the hub at position connIndex within the hub range: -1
                // marks that hub's first valid input slot as Output, otherwise its resource at
                // resIndex is removed.
                var belt2 = hubConnsToBelts[hubsToProcess[firstHubIndex + j.connIndex]];
                if (j.resIndex == -1)
                    belt2.hubStates[belt2.GetValidHubInputIndex(0)] = ConveyorInstance.HubConnType.Output;
                else
                    belt2.RemoveResAt(j.resIndex);
            }

            // A candidate is applied when resIndex is non-negative, or when it is -1 and the hub
            // holds no resources, since -1 then equals curResCount - 1.
            if (hubInputCandidates[i].resIndex == belt.curResCount - 1)
                removeResAtFunc(hubInputCandidates[i]);
            else if (hubInputCandidates[i].resIndex > -1)
                removeResAtFunc(hubInputCandidates[i]);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TickMovementOnBelt(ref ConveyorInstance belt, float dt)
    {
        var curResCount = belt.curResCount;

        // hasNext needs slot 0 to exist and point at a belt; it also decides which limit GetMaxPos
        // returns.
        var hasNext = belt.hubConns.Length > 0 && !belt.hubConns[0].conv.IsNull();

        var beltLength = belt.myLength;
        var maxPos = float.MaxValue;
        // A length of zero or less skips all movement and leaves maxPos at float.MaxValue.
        if (beltLength > 0f)
            for (var i = 0; i < curResCount; i++)
            {

                var curResPositions = belt.curResPositions;

                var curPos = curResPositions[i].pos;
                var offset = 0.26f / myDef.maxResource;
                // Each resource aims one tick of travel ahead (beltSpeed 2 and dt 0.02 move it
                // 0.04), is capped through maxPos, and ends no lower than minPos, which is itself
                // at least GetSpacingAfter().
                var minPos = belt.beltSpeed * dt * myDef.minVelocityPercentAtEntry + offset;
                var follow = 1f;
                var idealPos = curPos + follow * belt.beltSpeed * dt;
                minPos = minPos.Max(belt.GetSpacingAfter());

                maxPos = GetMaxPos(hasNext, beltLength, belt.hubConns[0]);


                idealPos = idealPos.Min(maxPos).As(maxPos).Max(minPos);

                // Logs the belt's origin when a resource moved while mainOutputRef is set and the
                // belt does not have exactly one connection.
                if (Mathf.Abs(idealPos - curPos) > 1e-5f && belt.mainOutputRef != null &&
                    !(belt.hubConns.Length == 1))
                    Debug.LogWarning(belt.gridInfo.originGridCoord);
                curResPositions[i].pos = idealPos;
            }

        // && binds tighter than ||: the method stops when numBelts is 0, or when the give cursor
        // is below the resource count, a next belt exists and one tick of travel stays below
        // maxPos.
        if (belt.numBelts == 0 || belt.nextGiveIndex < belt.curResCount && hasNext &&
            belt.hubConns[0].conv != null && belt.beltSpeed * dt < maxPos)
            return;

        // Nothing is handed over when the belt is empty, the front resource has not passed
        // GetSpacingAfter(), or no next belt exists.
        if (curResCount == 0 || belt.curResPositions[0].pos <= belt.GetSpacingAfter() || !hasNext)
            return;

        // The front resource moves onto the next belt once it passes this belt's end, keeping the
        // distance it went past; a full next belt holds it at the end.
        if (belt.curResPositions[0].pos < beltLength)
            return;
        ref var nextBelt = ref list[belt.hubConns[0].conv.index];
        var handedOff = belt.curResPositions[0];
        // The overshoot carries over: length 1 and a front pos of 1.03 give the next belt a
        // resource at 0.03, and if the next belt refuses, the front resource stays exactly at the
        // belt end.
        handedOff.pos -= beltLength;
        if (nextBelt.TryAddResAtStart(handedOff))
            belt.RemoveResAt(0);
        else
            belt.curResPositions[0].pos = beltLength;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float ChooseNextOutput(ref ConveyorInstance belt, out ConveyorConnection curOutputRef,
        out int newConnIndex, float maxRange, int numOutputs)
    {

        // minPos starts as one tick of entry travel plus a share of spacing, at least
        // GetSpacingAfter().
        var offset = 0.26f / myDef.maxResource;
        var minPos = belt.beltSpeed * Time.fixedDeltaTime * myDef.minVelocityPercentAtEntry + offset;

        minPos = minPos.Max(belt.GetSpacingAfter());

        // The default choice is the output after nextGiveIndex, wrapping: nextGiveIndex 2 with 3
        // outputs gives slot 0.
        curOutputRef = belt.hubConns[belt.GetValidHubOutputIndex((1 + belt.nextGiveIndex) % numOutputs)];
        newConnIndex = (1 + belt.nextGiveIndex) % numOutputs;

        try
        {
            // Looks at the belt behind this one; a flat belt there is sampled along its curve up
            // to maxRange in steps of 0.36 divided by its maxResource.
            belt.FindConnectionBeltsUsingDirectLookup(belt.gridInfo.originGridCoord,
                belt.gridInfo.originGridCoord + ((-1 * (belt.gridInfo.rotation * Vector3.forward)).RoundToVoxel()),
                out var inputRef1, out var outputRef1);
            if (outputRef1 != null)
            {
                outputRef1.conv = outputRef1.conv.Deref();
                if (!outputRef1.conv.isRamp && !outputRef1.conv.isVerticalBelt)
                {
                    var currPos = 0f;
                    var targetRot = belt.gridInfo.rotation * Vector3.forward;
                    var targetYaw = Mathf.Atan2(targetRot.y, targetRot.x);

                    for (var i = 0f; i < maxRange; i += (0.26f + 0.1f) / outputRef1.conv.myDef.maxResource)
                    {
                        var voxel = outputRef1.conv.gridInfo.originGridCoord;
                        var rot = outputRef1.conv.gridInfo.rotation * Vector3.forward;
                        outputRef1.conv.RunBezier(currPos / outputRef1.conv.myLength, out var pos, out var quat);
                        var yawDelta = (int)((targetYaw - Mathf.Atan2(quat.y, quat.x)) * Mathf.Rad2Deg).Round();
                        Vector3 cachedP = outputRef1.conv.gridInfo.originGridCoord;


                        // Only neighbours whose origin x is 1 or more are tested; when the sampled
                        // direction lands on the cell in front of this belt, the sample's distance
                        // from the origin is returned at once.
                        if (cachedP.x >= 1)
                        {
                            var rot2 =
                                (Quaternion.AngleAxis(-1f * yawDelta, Vector3.up) * rot.normalized)
                                .normalized.RoundToVoxel();
                            var targPos = voxel + rot2;
                            var leftDir = Quaternion.AngleAxis(90f, Vector3.up) * rot2;

                            var throughPos = belt.gridInfo.originGridCoord + targetRot.RoundToVoxel();

                            if (targPos == throughPos) return pos.magnitude;
                        }

                        void shouldBreak()
                        {
                            currPos += 0.26f / myDef.maxResource;
                        }

                        if (outputRef1.conv.isRamp) shouldBreak();
                        currPos += 0.26f / myDef.maxResource;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any exception during the sampling drops minPos to 0.
            minPos = 0;
        }

        // A minPos of zero or less becomes 0, and anything else is at least 0.3: 0.085 becomes
        // 0.3, while 0.5 stays 0.5.
        minPos = minPos <= 0 ? 0 : minPos < 0.3f ? 0.3f : minPos;


        // Once every resource has been given out, later outputs may be fast-forwarded to.
        if (belt.nextGiveIndex == belt.curResCount)
        {
            var ffStart = Mathf.Max(0, numOutputs - 2);
            // Candidates run downward from min(numOutputs, 2) - 1 to max(0, numOutputs - 2): 3
            // outputs test only 1, 2 outputs test 1 then 0, and 1 output tests 0.
            for (var i = Mathf.Min(numOutputs, 2); i-- > ffStart;)
            {
                var canFastForward = true;
                // Candidate i qualifies only if every output from i to the last has a valid slot
                // and a non-null, non-vertical belt whose GetSpacingBefore() is at least minPos.
                for (var j = i; j < numOutputs; j++)
                {
                    float pos;
                    var newIndex = belt.GetValidHubOutputIndex(j);
                    if (newIndex == -1)
                    {
                        canFastForward = false;
                    }
                    else
                    {
                        pos = 1000;
                        var conn = belt.hubConns[newIndex];
                        if (conn.conv == null || conn.conv.IsNull() || conn.conv.isVerticalBelt)
                        {
                            canFastForward = false;
                        }
                        else
                        {
                            // Replaces conv on the stored connection object with the hub entry
                            // found through hubsToProcess.
                            conn.conv = hubConnsToBelts[hubsToProcess[firstHubIndex + conn.index]];
                            pos = conn.conv.GetSpacingBefore();
                            canFastForward = canFastForward && pos >= minPos;
                        }
                    }

                    if (!canFastForward)
                        break;
                }

                if (!canFastForward)
                    continue;

                // A qualifying candidate becomes the choice; a candidate before the last output
                // returns 1000 at once, while the last output keeps checking lower candidates.
                newConnIndex = i;
                curOutputRef = belt.hubConns[belt.GetValidHubOutputIndex(i)];
                if (i < numOutputs - 1)
                    return 1000;
            }
        }

        return minPos;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReorderBelts()
    {
        // visitedBelts is emptied for the next ReorderBeltsHelper pass; only the live prefix of
        // beltProcessOrder is sorted.
        visitedBelts.Clear();

        Array.Sort(beltProcessOrder, 0, numActiveBelts, Comparer<int>.Create(new Comparison<int>((i1, i2) =>
        {
            // i1 sorts after i2 when i1 has a non-Output slot on i2's origin and i2's lookup
            // toward its back cell names i1 as its input, so the receiving belt ticks first; the
            // mirror case returns -1 and anything else returns 0.
            var i = 0;
            for (; i < list[i1].hubConns.Length; i++)
                if (list[i1].hubConns[i].voxel == list[i2].gridInfo.originGridCoord &&
                    list[i1].hubConns[i].state != ConveyorInstance.HubConnType.Output)
                {
                    list[i2].FindConnectionBeltsUsingDirectLookup(
                        list[i2].gridInfo.originGridCoord
                        , list[i2].gridInfo.originGridCoord + (list[i2].gridInfo.rotation * -Vector3.forward).RoundToVoxel()
                        , out var inputRef, out _);

                    if ((inputRef?.conv.index ?? -1) == i1) return 1;
                    break;
                }

            for (i = 0; i < list[i2].hubConns.Length; i++)
                if (list[i2].hubConns[i].voxel == list[i1].gridInfo.originGridCoord &&
                    list[i2].hubConns[i].state != ConveyorInstance.HubConnType.Output)
                {
                    list[i1].FindConnectionBeltsUsingDirectLookup(
                        list[i1].gridInfo.originGridCoord
                        , list[i1].gridInfo.originGridCoord + (list[i1].gridInfo.rotation * -Vector3.forward).RoundToVoxel()
                        , out var inputRef, out _);

                    if ((inputRef?.conv.index ?? -1) == i2) return -1;
                    break;
                }

            return 0;
        })));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReorderBeltsHelper(MachineInstanceRef<ConveyorInstance> beltRef)
    {
        // HashSet.Add returns false for a belt already visited, which ends the recursion.
        if (!visitedBelts.Add(beltRef.instIndex))
            return;

        // The feeder of every other live belt is visited first, depth-first, unless ShouldBreak is
        // set.
        for (var i = 0; i < numActiveBelts; i++)
            if (beltRef.instIndex != beltProcessOrder[i])
            {
                var curRef = list[beltProcessOrder[i]].TryGetBeltThatWouldFeedIntoThisBelt();
                if (!curRef.ShouldBreak)
                    ReorderBeltsHelper(curRef);
            }

        // Then this belt is swapped into the last live slot: order [a, b, c] with belt a gives [c,
        // b, a].
        for (var i = 0; i < numActiveBelts; i++)
            if (beltRef.instIndex == beltProcessOrder[i])
            {
                var temp = beltProcessOrder[i];
                beltProcessOrder[i] = beltProcessOrder[numActiveBelts - 1];
                beltProcessOrder[numActiveBelts - 1] = temp;
                return;
            }
    }

    // Checks for any other belt feeding into this belts output destination.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetMaxPos(bool hasNext, float beltLength, GenericMachineInstanceRef nextBeltRef)
    {
        float maxPos;
        // With a next belt, the limit is that belt's GetSpacingBefore(), unless the input found at
        // its front cell belongs to a machine at another position, in which case there is no
        // limit; without a next belt the limit is this belt's length.
        if (hasNext)
        {
            var nextBelt = nextBeltRef.Deref();
            nextBelt.FindConnectionBeltsUsingDirectLookup(nextBelt.gridInfo.originGridCoord,
                nextBelt.gridInfo.originGridCoord +
                (nextBelt.gridInfo.rotation * Vector3.forward).RoundToVoxel(), out var inputRef,
                out var _);
            if (inputRef != null && this.FastGetMachineInfo(inputRef.conv.Deref()).position !=
                this.FastGetMachineInfo(nextBelt).position)
                maxPos = float.MaxValue;
            else
                maxPos = nextBelt.GetSpacingBefore();
        }
        else
        {
            maxPos = beltLength;
        }

        return maxPos;
    }
}
