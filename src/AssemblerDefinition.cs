/*
 * Configures the assembler machine type and drives how each assembler looks, sounds and persists.
 * InitOverrideSettings copies the serialized tuning values into runtimeSettings, and instances
 * read only that copy for crafting time and output amount. Streamed visuals flow from
 * UpdateStreamedVisuals, registered in CacheUpdateDelegates, into UpdateAnims. UpdateAnims maps
 * the instance's crafting progress onto a 235-frame animation and fires particles and one-shot
 * sounds as frame thresholds are crossed. Saving writes the recipe, progress and crafting flag
 * into ExtraAssemblerSaveData, and loading restores the recipe before rebuilding elapsed time from
 * the saved progress fraction.
 */
using FMODUnity;
using RFLib.Mathematics;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class AssemblerDefinition : MachineDefinition<AssemblerInstance, AssemblerDefinition>
{
    /// <summary>
    /// Multiplies recipe time in AssemblerInstance.curCraftingDuration, so a larger value makes
    /// each craft take longer; 0.25 with a recipe multiplier of 8 and a global speed of 1 gives 2
    /// seconds.
    /// </summary>
    public float craftingEfficiency = 0.25f;
    /// <summary>
    /// Number of result items added per finished craft; values above 1 also scale the item count
    /// shown by UpdateAnims.
    /// </summary>
    public int outputEfficiency = 2;
    public bool usesFuel;
    public float fuelConsumptionRate;
    /// <summary>
    /// Runtime copy of the tuning values, filled by InitOverrideSettings; until that runs every
    /// field is zero, giving a crafting duration and an output amount of zero.
    /// </summary>
    [NonSerialized] public AssemblerOverrideSettings runtimeSettings;

    public enum AssemblerAudioSrcs
    {
        Idle,
        ArmExtend,
        ArmRetract,
        Laser,
        Press
    }

    public struct AssemblerOverrideSettings
    {
        public float craftingEfficiency;
        public int outputEfficiency;
        public int stackSizeOverride;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineInstanceList<AssemblerInstance, AssemblerDefinition> GenerateMachineList()
    {
        return new AssemblerMachineList();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState() { return false; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<AssemblerInstance> CreateResourceContainerImplementation()
    {
        return new FunctionContainerForMachineInstance<AssemblerInstance>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        // The machine type comes from a default-valued instance, not from any live machine.
        AssemblerInstance tmp = default;
        return tmp.GetMachineType();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitOverrideSettings()
    {
        // stackSizeOverride is not set here and stays zero.
        runtimeSettings = new AssemblerOverrideSettings()
        {
            craftingEfficiency = craftingEfficiency,
            outputEfficiency = outputEfficiency
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref AssemblerInstance newInstance)
    {
        // Links the instance to this definition so its runtimeSettings and function container are
        // reachable; the remaining assignments clear crafting state so a new machine starts idle
        // and inactive.
        newInstance._myDef = ThisDef();
        newInstance.gridInfo.isActive = false;
        newInstance.targetRecipe = null;
        newInstance.isCrafting = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates()
    {
        DelWrapper newUpdateDelWrapper = new DelWrapper();
        // Registers UpdateStreamedVisuals as the per-frame visual update for streamed assemblers.
        newUpdateDelWrapper.UpdateStateVisualsFunc = UpdateStreamedVisuals;
        UpdateDelWrapper = newUpdateDelWrapper;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(
        ref AssemblerInstance inst,
        Span<Matrix4x4> dynamicLocalMatrices,
        ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> streamedData,
        float dt)
    {
        // Setting these to keep the backup variables up to date with the machine's current state
        streamedData.frameSavedData.machineActive = inst.IsMachineRunning();
        streamedData.frameSavedData.machineProgress = inst.progress;

        // Each streamed assembler animates from its own state, set on its streamed data when it
        // streams in.
        UpdateAnims(ref streamedData, ref inst, ref Unsafe.Unbox<AssemblerVisStateData>(streamedData.state), dynamicLocalMatrices);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool UpdateAudioState(ref AssemblerInstance inst, ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> streamedData)
    {
        // Reports the crafting flag as this machine's audio state, so audio follows crafting
        // rather than the on state.
        return inst.isCrafting;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<AssemblerInstance, AssemblerDefinition> func)
    {
        func = UpdateAudioState;
        return true;
    }

    #region INIT_METHODS

    [Serializable]
    public struct AssemblerVisStateData
    {
        /// <summary>
        /// Last frame on the 235-frame scale computed while crafting, kept between updates and
        /// handed to TransitionAnimState.
        /// </summary>
        public int closestFrame;
        /// <summary>
        /// Frame reached on the previous active crafting update; threshold checks compare it with
        /// the new frame so each event fires once per crossing.
        /// </summary>
        public int lastAnimFrame;
        /// <summary>
        /// Item count last applied to the item models; visibility switches only when the newly
        /// computed count differs.
        /// </summary>
        public int itemCount;
        public float lastFrameProgress;
    }

    [Serializable]
    public class ExtraAssemblerSaveData
    {
        /// <summary>
        /// Both ids are -1 when no recipe is set.
        /// </summary>
        public int targetResType;
        public int targetRecipeId;
        /// <summary>
        /// Saved as a fraction of the craft (0 to 1) rather than seconds, so LoadStateData rescales
        /// it by the current duration.
        /// </summary>
        public float progress;
        public bool isCrafting;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateAnims(
        ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> streamedData,
        ref AssemblerInstance inst,
        ref AssemblerVisStateData state,
        Span<Matrix4x4> dynamicLocalMatrices,
        bool isInit = false)
    {
        Transform refXfm = streamedData.rigGO.transform;
        // The resource animation matrix sits in the slot just after the machine's visual
        // transforms of interest, counted from the first material's matrix index.
        ref Matrix4x4 resAnimWm = ref dynamicLocalMatrices[streamedData.materialList[0].matrixIndex + streamedData.definition.visualTransformsOfInterest.Length];

        int itemCount = 0;
        float curveTime = Time.timeSinceLevelLoad;

        int closestFrame = state.closestFrame;
        float frameProgress = state.lastFrameProgress;

        if (inst.targetRecipe != null)
        {
            // The displayed item count is the largest ingredient amount minus one, e.g. amounts
            // {2, 3} give 2; with outputEfficiency above 1 it is scaled by half the efficiency and
            // rounded up, so 2 at efficiency 3 becomes 3.
            itemCount = (int)inst.targetRecipe.resAmounts.Max() - 1;
            if (inst._myDef.runtimeSettings.outputEfficiency > 1)
            {
                itemCount = Mathf.CeilToInt(
                    itemCount * (inst._myDef.runtimeSettings.outputEfficiency / 2f)
                );
            }
            // Counts other than 0, 1 and 2 toggle no models but are still recorded below.
            if (state.itemCount != itemCount)
            {
                switch (itemCount)
                {
                    case 0:
                        VisualStreamer.SwitchVisibilityLOD(false, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[4]]);
                        VisualStreamer.SwitchVisibilityLOD(false, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[5]]);
                        break;
                    case 1:
                        VisualStreamer.SwitchVisibilityLOD(false, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[4]]);
                        VisualStreamer.SwitchVisibilityLOD(false, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[5]]);
                        VisualStreamer.SwitchVisibilityLOD(true, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[6]]);
                        VisualStreamer.SwitchVisibilityLOD(false, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[1]]);
                        break;
                    case 2:
                        VisualStreamer.SwitchVisibilityLOD(false, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[4]]);
                        VisualStreamer.SwitchVisibilityLOD(false, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[5]]);
                        VisualStreamer.SwitchVisibilityLOD(false, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[6]]);
                        VisualStreamer.SwitchVisibilityLOD(true, streamedData.visualGOs[streamedData.definition.allLODVisualIndices[1]]);
                        break;
                }
                state.itemCount = itemCount;
            }
        }

        if (!inst.isCrafting)
        {
            // Idle assemblers hand the frame to TransitionAnimState with GoToZero and a target of
            // 0, and the first particle system follows whether the grid marks the machine active.
            inst._myDef.TransitionAnimState(streamedData, ref state, ref closestFrame,
                ref frameProgress, 0f, dynamicLocalMatrices,
                AnimationTransitionMethod.GoToZero);
            VisualStreamer.TryPlayMachineParticle(streamedData, 0, inst.gridInfo.isActive);
        }
        else
        {
            int lastAnimFrame = state.lastAnimFrame;
            // Frame events need an active, crafting machine; isInit skips the one-shot particles
            // and sounds so streaming in does not replay them.
            if (inst.isCrafting && inst.gridInfo.isActive && lastAnimFrame >= 0)
            {
                if (!isInit)
                {
                    VisualStreamer.TryPlayMachineParticle(streamedData, 0, true);
                    // Each event fires only on the update where the frame moves from below its
                    // threshold to at or above it: last frame 38 and progress 0.18 give frame 42,
                    // crossing 40 and switching from particle 0 to particle 1.
                    if(lastAnimFrame < 40 && Mathf.RoundToInt(235 * inst.progress) >= 40)
                    {
                        VisualStreamer.TryPlayMachineParticle(streamedData, 0, false);
                        VisualStreamer.TryPlayMachineParticle(streamedData, 1, true);
                    }
                    // Crossing frame 225 turns particle 1 off.
                    if(lastAnimFrame < 225 && Mathf.RoundToInt(235 * inst.progress) >= 225)
                    {
                        VisualStreamer.TryPlayMachineParticle(streamedData, 1, false);
                    }
                    // Arm sounds use the frame constants from AssemblerVisuals and are skipped
                    // when the visuals have no source assigned.
                    if (streamedData.definition.runtimeVisuals.armExtendAudio != null
                        && lastAnimFrame < AssemblerVisuals.armExtendSoundFrame && Mathf.RoundToInt(235 * inst.progress) >= AssemblerVisuals.armExtendSoundFrame)
                    {
                        streamedData.definition.runtimeVisuals.armExtendAudio.PlayOneShot();
                    }

                    if (streamedData.definition.runtimeVisuals.armRetractAudio != null
                        && lastAnimFrame < AssemblerVisuals.armRetractSoundFrame && Mathf.RoundToInt(235 * inst.progress) >= AssemblerVisuals.armRetractSoundFrame)
                    {
                        streamedData.definition.runtimeVisuals.armRetractAudio.PlayOneShot();
                    }
                }

                // The frame is progress times 235, rounded, so progress 1 maps to the last frame,
                // 235.
                state.lastAnimFrame = Mathf.RoundToInt(235 * inst.progress);
            }

            // closestFrame tracks progress on every crafting update, even when the active gate
            // above fails.
            closestFrame = Mathf.RoundToInt(235 * inst.progress);
        }

        // The weight is a raised cosine, 0.5 × (1 − cos x), so it stays between 0 and 1; when the
        // lerp factor is 0, x is π/2 times the seconds since the level loaded, so 1 second gives
        // 0.5 and 2 seconds gives 1.
        float animWeight = 0.5f * (1f - Mathf.Cos(Mathf.PI * 2f * 0.25f * Mathf.Lerp(curveTime, 0, itemCount == 0 ? 0 : (itemCount - state.itemCount) / itemCount)));
        // The animator on the rig's second child is driven to normalized time lastAnimFrame / 235,
        // e.g. frame 47 gives 0.2.
        SetAnimatorState(refXfm.GetChild(1).GetComponent<Animator>(), streamedData.propBlock,
            "Object Clip", state.lastAnimFrame / (float)235,
            layer: 0, animWeight: animWeight);
        
        // Places the resource animation 0.025 units along the third child's forward direction,
        // composed with the rig's local-to-world matrix into the shared matrix slot.
        Matrix4x4 resAnimTrs = Matrix4x4.TRS(refXfm.GetChild(2).forward * 0.025f, Quaternion.identity, Vector3.one);
        resAnimWm = refXfm.localToWorldMatrix * resAnimTrs;

        // Writes the working copies back into the streamed state for the next update.
        state.closestFrame = closestFrame;
        state.lastFrameProgress = frameProgress;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitStreamingDataFunctions(ref StreamedMachineData<AssemblerInstance, AssemblerDefinition> streamedData, ref AssemblerInstance inst)
    {
        // The live state and the per-frame copies all start at frame 0 with no progress; one
        // subsequent-frame value seeds both the subsequent and the replacement streaming data.
        AssemblerVisStateData state = new AssemblerVisStateData() { closestFrame = 0, lastFrameProgress = 0 };
        streamedData.InitState(state);
        AssemblerVisStateData subsequentFrameData = new AssemblerVisStateData() { closestFrame = 0, lastFrameProgress = 0 };
        streamedData.InitSubsequentFrameStreamingData(subsequentFrameData);
        streamedData.InitReplaceStreamingData(subsequentFrameData);
    }

    #endregion

    #region BUILD_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override GenericMachineInstanceRef BuildReplace(GenericMachineInstanceRef machineToReplace, BuilderInfo replacementBuilderInfo, uint replacementMachineId, int replacementVariationIndex)
    {
        GenericMachineInstanceRef refStruct = base.BuildReplace(machineToReplace, replacementBuilderInfo, replacementMachineId, replacementVariationIndex);

        return refStruct;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Register(MachineManager machineManager)
    {
        machineManager.RegisterMachineDefinition(this);
    }

    #endregion

    #region SAVE_STUFF

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref AssemblerInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        base.SaveStateData(ref inst, ref saveData);
        ExtraAssemblerSaveData extraData = new ExtraAssemblerSaveData();
        // LoadStateData checks only targetRecipeId for the -1 marker.
        extraData.targetResType = inst.targetRecipe == null ? -1 : inst.targetRecipe.resultId;
        extraData.targetRecipeId = inst.targetRecipe == null ? -1 : inst.targetRecipe.recipeId;
        extraData.progress = inst.progress;
        extraData.isCrafting = inst.isCrafting;

        saveData.extraData = extraData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(ref AssemblerInstance inst, in SaveState.BuildableSaveData saveData)
    {
        base.LoadStateData(ref inst, saveData);
        // The extra data must be an ExtraAssemblerSaveData, as SaveStateData writes; any other
        // type makes this cast throw.
        ExtraAssemblerSaveData extraData = (ExtraAssemblerSaveData)saveData.extraData;

        // Going through SetRecipe also points the input and output inventories at the recipe's
        // resources.
        if (extraData.targetRecipeId != -1)
            inst.SetRecipe(GameData.instance.GetRecipe(extraData.targetRecipeId));
        // This must follow SetRecipe because curCraftingDuration reads targetRecipe; e.g. progress
        // 0.5 with a 4-second duration restores 2 seconds.
        if (inst.targetRecipe != null)
            inst.timeCrafting = extraData.progress * inst.curCraftingDuration;
        inst.isCrafting = extraData.isCrafting;
    }

    #endregion
}
