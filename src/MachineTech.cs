/*
 * Groups the machine definitions gated by one tech-tree unlock, and reads or edits that unlock's
 * discovery and unlock flags in the current progression tech tree. When no progression manager
 * exists, the flags read false and setting them does nothing.
 */
using System.Collections.Generic;

public class MachineTech
{
    public class UnlockableMachine
    {
        public Unlock unlock;
        public BuilderInfo machineDefinition;

        public bool hasBeenUnlockedByMe
        {
            get => techTree != null && techTree.IsUnlocked(unlock);
            set
            {
                if (techTree == null)
                    return;
                // Setting true goes through UnlockTech; setting false removes the id from
                // unlockedIds directly.
                if (value)
                    techTree.UnlockTech(unlock);
                else
                    techTree.unlockedIds.Remove(unlock.UniqueId);
            }
        }
    }

    public Unlock unlock;
    public List<UnlockableMachine> unlockableMachines = new List<UnlockableMachine>();

    static TechTreeState techTree => ProgressionManager.Instance != null ? ProgressionManager.Instance.Data.TechTree : null;

    public bool hasBeenDiscoveredByMe
    {
        get => techTree != null && techTree.GetScans(unlock) > 0;
        set
        {
            if (techTree == null)
                return;
            // False deletes the scan count. True sets it to 1 only when it is 0, leaving higher
            // counts alone.
            if (!value)
                techTree.scansById.Remove(unlock.UniqueId);
            else if (techTree.GetScans(unlock) == 0)
                techTree.scansById[unlock.UniqueId] = 1;
        }
    }

    /// <summary>
    /// Null without a manager. Checks definitions of the given type in registration order and
    /// returns the tech for the first variation with a required unlock, or null if none has one.
    /// </summary>
    public static MachineTech GetFirstTechForMachine(MachineTypeEnum machineType)
    {
        if (MachineManager.Instance == null)
            return null;
        foreach (BuilderInfo definition in MachineManager.Instance.registeredDefinitions)
        {
            if (definition.GetInstanceType() != machineType || definition.variationData == null)
                continue;
            foreach (BuilderInfo.VariationData variation in definition.variationData)
            {
                if (variation.requiredUnlock != null)
                    return ForUnlock(variation.requiredUnlock);
            }
        }
        return null;
    }

    public static MachineTech ForUnlock(Unlock unlock)
    {
        MachineTech tech = new MachineTech { unlock = unlock };
        // Expects MachineManager.Instance to exist. Each definition is added at most once, on its
        // first variation that needs this unlock.
        foreach (BuilderInfo definition in MachineManager.Instance.registeredDefinitions)
        {
            if (definition.variationData == null)
                continue;
            foreach (BuilderInfo.VariationData variation in definition.variationData)
            {
                if (variation.requiredUnlock == unlock)
                {
                    tech.unlockableMachines.Add(new UnlockableMachine { unlock = unlock, machineDefinition = definition });
                    break;
                }
            }
        }
        return tech;
    }
}
