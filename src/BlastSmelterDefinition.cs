/*
 * Configures the blast smelter and drives its streamed visuals and saving. Only cooldown is copied
 * into runtimeSettings, and instances use it both as the time between blasts and as the amount of
 * input taken per blast. The visual update reports input fill against chunkMaximum and toggles
 * idle and blast particles from the fuel state and a flag the instance sets. It also scrubs a
 * 60-frame loop by cooldown. Save data keeps the recipe id, fuel id, cooldown and fuel flag, and
 * loading clamps the cooldown to the current limit.
 */
using RFLib;
using RFLib.Mathematics;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class BlastSmelterDefinition : MachineDefinition<BlastSmelterInstance, BlastSmelterDefinition>
{
    public float craftingEfficiency = 0.25f;
    /// <summary>
    /// Seconds between blasts once copied to runtimeSettings; BlastSmelterInstance also removes
    /// this many input units per blast.
    /// </summary>
    public float cooldown = 10;
    /// <summary>
    /// Progress is the input count divided by this, and a blast needs more than chunkMaximum minus
    /// cooldown units in the input's first slot.
    /// </summary>
    public float chunkMaximum = 500;
    /// <summary>
    /// Fuel units required and taken per fuel use.
    /// </summary>
    public int fuelStackLimit = 1;
    [NonSerialized] public BlastSmelterOverrideSettings runtimeSettings;

    public struct BlastSmelterOverrideSettings
    {
        public float cooldown;
    }

    [Serializable]
    public struct BlastSmelterVisStateData
    {
        public float animTime;
        public int lastFrame;
    }

    #region VISUAL_INDICES

    #region PARTICLES
    /// <summary>
    /// Particle indices passed to TryPlayMachineParticle.
    /// </summary>
    public const int blastParticles = 0;
    public const int idleParticles = 1;
    #endregion

    #region AUDIO
    public const int blastAudio = 1;
    #endregion
    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState() { return false; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<BlastSmelterInstance> CreateResourceContainerImplementation()
    {
        return new FunctionContainerForMachineInstance<BlastSmelterInstance>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        BlastSmelterInstance tmp = default;
        return tmp.GetMachineType();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitOverrideSettings()
    {
        runtimeSettings = new BlastSmelterOverrideSettings() { cooldown = cooldown };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref BlastSmelterInstance newInstance)
    {
        // Starts with no recipe, no fuel and a cooldown of 0, so the instance must count up a full
        // cooldown before its first blast attempt.
        newInstance._myDef = ThisDef();
        newInstance.gridInfo.isActive = false;
        newInstance.targetRecipe = null;
        newInstance.cooldown = 0;
        newInstance.hasFuel = false;
        newInstance.currentFuelInfo = ResourceInfo.nullInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates()
    {
        DelWrapper newUpdateDelWrapper = new DelWrapper();
        newUpdateDelWrapper.UpdateStateVisualsFunc = UpdateStreamedVisuals;
        UpdateDelWrapper = newUpdateDelWrapper;
    } 

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitStreamingDataFunctions(ref StreamedMachineData<BlastSmelterInstance, BlastSmelterDefinition> streamedData, ref BlastSmelterInstance inst)
    {
        BlastSmelterVisStateData state = new BlastSmelterVisStateData() { animTime = 0, lastFrame = 0 };
        streamedData.InitState(state);

        BlastSmelterVisStateData subsequentFrameData = new BlastSmelterVisStateData() { animTime = 0, lastFrame = 0 };
        streamedData.InitSubsequentFrameStreamingData(subsequentFrameData);
        streamedData.InitReplaceStreamingData(subsequentFrameData);
    }

    #region overrides
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(
        ref BlastSmelterInstance inst,
        Span<Matrix4x4> dynamicLocalMatrices,
        ref StreamedMachineData<BlastSmelterInstance, BlastSmelterDefinition> streamedData,
        float dt)
    {
        // Setting these to keep the backup variables up to date with the machine's current state
        streamedData.frameSavedData.machineActive = inst.IsMachineRunning();
        // e.g. 250 input units with a chunkMaximum of 500 gives 0.5.
        streamedData.frameSavedData.machineProgress = inst.commonInfo.resourceInventories[0].Count / inst.myDef.chunkMaximum;

        UpdateAnims(ref streamedData, ref inst, ref Unsafe.Unbox<BlastSmelterVisStateData>(streamedData.state));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateAnims(
        ref StreamedMachineData<BlastSmelterInstance, BlastSmelterDefinition> streamedData,
        ref BlastSmelterInstance inst,
        ref BlastSmelterVisStateData state,
        float dt = 0)
    {
        if (!inst.hasFuel)
        {
            // Without fuel, idle particles show only while the output inventory is empty.
            if (inst.commonInfo.resourceInventories[1].Count > 0)
            {

                VisualStreamer.TryPlayMachineParticle(streamedData, idleParticles, false);
            }  else
            {
                VisualStreamer.TryPlayMachineParticle(streamedData, idleParticles, true);
            }
        } else
        {
            VisualStreamer.TryPlayMachineParticle(streamedData, idleParticles, true);
            // The flag set by a successful blast plays the blast particles once and is cleared
            // here; the clearing persists because the instance is passed by ref.
            if (inst.queuedBlastAnim)
            {
                VisualStreamer.TryPlayMachineParticle(streamedData, blastParticles, true);
                inst.queuedBlastAnim = false;
            }
        }
        // The frame is round(60 × cooldown / limit), e.g. a cooldown of 5 out of 10 gives frame 30
        // and normalized time 0.5; the animator is set only when the frame changes.
        if(state.lastFrame != Mathf.RoundToInt(60 * inst.cooldown / inst._myDef.runtimeSettings.cooldown))
        {
            state.lastFrame = Mathf.RoundToInt(60 * inst.cooldown / inst._myDef.runtimeSettings.cooldown);
            SetAnimatorState(streamedData.rigGO.GetComponentInChildren<Animator>(), streamedData.propBlock, "Loops",
                state.lastFrame / 60f);
        }

    }
    #endregion

    #region SAVE_STUFF
    [Serializable]
    public class ExtraBlastSmelterSaveData
    {
        public int targetRecipeId;
        public int fuelType;
        public float cooldown;
        public bool isCrafting;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref BlastSmelterInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        base.SaveStateData(ref inst, ref saveData);

        ExtraBlastSmelterSaveData extraData = new ExtraBlastSmelterSaveData();
        extraData.targetRecipeId = inst.targetRecipe == null ? -1 : inst.targetRecipe.recipeId;
        extraData.fuelType = inst.currentFuelInfo.UniqueId;
        extraData.cooldown = inst.cooldown;
        // The isCrafting field stores the fuel flag.
        extraData.isCrafting = inst.hasFuel;

        saveData.extraData = extraData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(ref BlastSmelterInstance inst, in SaveState.BuildableSaveData saveData)
    {
        base.LoadStateData(ref inst, saveData);
        // The cast throws if the extra data is not an ExtraBlastSmelterSaveData.
        ExtraBlastSmelterSaveData extraData = (ExtraBlastSmelterSaveData)saveData.extraData;

        // The recipe is assigned directly, without any inventory setup.
        if (extraData.targetRecipeId != -1)
            inst.targetRecipe = GameData.instance.GetRecipe(extraData.targetRecipeId);
        // Clamped to the current limit, e.g. a saved 12 with a limit of 10 loads as 10.
        inst.cooldown = Mathf.Min(extraData.cooldown, inst._myDef.runtimeSettings.cooldown);
        inst.currentFuelInfo = ResourceInfo.GetInfo(extraData.fuelType);
        inst.hasFuel = extraData.isCrafting;
    }
    #endregion
}
