/*
 * Defines production terminal data: per-tier resource requirements and reward bundles, energy
 * capacity and charge rate, a discovery reward, and a primary terminal reference. StationBonuses
 * bundles core rewards, unlock rewards and a research tier, and offers copy, clear and combine
 * operations for merging rewards. Saving writes state, energy and config id as JSON, and loading
 * restores them when extra data exists. The resource container treats the terminal's fuel
 * inventory as what can be taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static ProductionTerminalDefinition;
using static UnityEngine.ParticleSystem;

public partial class ProductionTerminalDefinition : MachineDefinition<ProductionTerminalInstance, ProductionTerminalDefinition>
{
    [Serializable]
    public struct ResourceRequirementData
    {
        public ResourceInfo resType;
        public int quantity;
        public override string ToString()
        {
            return $"{nameof(resType)}: {resType}; {nameof(quantity)}: {quantity}";
        }
    }

    [Serializable]
    public struct StationBonuses
    {
        public List<CoreRewardData> coreRewards;
        public List<Unlock> unlockRewards;
        public TechTreeState.ResearchTier tierUnlock;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void CopyFrom(in StationBonuses src)
        {
            // A null target gets a new list; an existing one is resized and filled in place. The
            // source lists must not be null in either case.
            if (coreRewards == null)
                coreRewards = new List<CoreRewardData>(src.coreRewards);
            else
            {
                coreRewards.MatchListSize(src.coreRewards);
                src.coreRewards.CopyToList(ref coreRewards);
            }
            if (unlockRewards == null)
                unlockRewards = new List<Unlock>(src.unlockRewards);
            else
            {
                unlockRewards.MatchListSize(src.unlockRewards);
                src.unlockRewards.CopyToList(ref unlockRewards);
            }
            tierUnlock = src.tierUnlock;
        }

        /// <summary>
        /// The lists here are null, and Clear and Combine both need non-null lists.
        /// </summary>
        public static StationBonuses Empty => default;
        public void Clear()
        {
            coreRewards.Clear();
            unlockRewards.Clear();
            tierUnlock = default;
        }
        /// <summary>
        /// Appends every entry, so duplicates from both bundles are kept.
        /// </summary>
        public void Combine(in StationBonuses other)
        {
            for (int i = 0; i < other.coreRewards.Count; ++i)
                coreRewards.Add(other.coreRewards[i]);
            for (int i = 0; i < other.unlockRewards.Count; ++i)
                unlockRewards.Add(other.unlockRewards[i]);

            // When RollUpTierResearched returns true, the tier unlock is reset to default.
            if (LevelManager.RollUpTierResearched(ref tierUnlock, other.tierUnlock))
            {
                tierUnlock = default;
            }
        }
    }

    [Serializable]
    public struct CoreRewardData
    {
        public ResearchCoreDefinition.CoreType coreType;
        public int quantity;
    }

    [Serializable]
    public class ExtraProductionTerminalSaveData
    {
        public int state;
        public float energy;
        public int configId;
    }

    [System.Serializable]
    public class UpgradeTier
    {
        public ResourceRequirementData[] resourcesRequired;

        // Rewards
        public StationBonuses bonuses;
    }

    public StationBonuses discoveryReward;
    public List<UpgradeTier> tierChanges;

    /// <summary>
    /// State tracks the square root of energy, so full capacity matches state 100.
    /// </summary>
    public float energyCapacity = 10_000;
    /// <summary>
    /// Energy change per second, scaled by frame time in UpdateTerminalState.
    /// </summary>
    public float energyChargeRate = 5.0f;

    public MachineInstanceRef<ProductionTerminalInstance> primary;

    /// <summary>
    /// Creates an implementation for helper funcs.
    /// </summary>
    public override FunctionContainerForMachineInstance<ProductionTerminalInstance> CreateResourceContainerImplementation()
    {
        var resLogic = new FunctionContainerForMachineInstance<ProductionTerminalInstance>();
        // Both delegates read the fuel inventory; the true flag takes the resources, while
        // PeekResourcesToBeTaken passes false.
        resLogic.TakeAll = (ref ProductionTerminalInstance machine) => machine.GetFuelInventory().GetAllResources(true);
        resLogic.PeekResourcesToBeTaken = (ref ProductionTerminalInstance machine) => machine.GetFuelInventory().GetAllResources(false);

        return resLogic;
    }

    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.ProductionTerminal;
    }

    #region Generic Functions

    public override void InitInstance(ref ProductionTerminalInstance newInstance)
    {
    }

    #endregion

    #region Save Specific Functions

    public override void SaveStateData(ref ProductionTerminalInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        ExtraProductionTerminalSaveData extraData = new ExtraProductionTerminalSaveData();

        extraData.state = inst.state;
        extraData.energy = inst.energy;
        extraData.configId = inst.configId;

        saveData.extraData = JsonUtility.ToJson(extraData);
    }
    public override void LoadStateData(ref ProductionTerminalInstance inst, in SaveState.BuildableSaveData saveData)
    {
        // A save without extra data leaves the instance unchanged.
        if (string.IsNullOrEmpty(saveData.extraData))
            return;


        ExtraProductionTerminalSaveData saveExtra = JsonUtility.FromJson<ExtraProductionTerminalSaveData>(saveData.extraData);


        // All three fields are restored together, each overwriting the instance's value.
        inst.state = saveExtra.state;
        inst.energy = saveExtra.energy;
        inst.configId = saveExtra.configId;
    }

    #endregion
}
