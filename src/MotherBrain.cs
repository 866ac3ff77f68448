/*
 * Component that groups machine instances under one controller and sits in a static list while
 * enabled. It answers which brain controls a machine, finds brains by position or by network id,
 * averages its machines' power ratios, counts how many machines run at optimal power, and stores
 * the latest update values. The power calculations skip machines that are invalid or switched off.
 */
using System.Collections.Generic;
using UnityEngine;

public class MotherBrain : MonoBehaviour
{
    public class Buildable
    {
        public BuilderInfo machineDefinition;
        public List<GenericMachineInstanceRef> machineInstances = new List<GenericMachineInstanceRef>();

        public int GetActiveMachineCount()
        {
            // Counts every listed instance, whether or not it is valid or switched on.
            return machineInstances.Count;
        }
    }

    public class Conveyor
    {
        public SlottedContainer[] seats = new SlottedContainer[0];
    }

    public class PowerNode
    {
        public int networkID;
        public List<GenericMachineInstanceRef> machineInstances = new List<GenericMachineInstanceRef>();
    }

    public struct UpdateMessage
    {
        public int priority;
        public int normalCount;
        public int optimalCount;
        public float normalizedPower;
        public int minOnline;
        public int maxOnline;
    }

    /// <summary>
    /// Filled in OnEnable and cleared in OnDisable.
    /// </summary>
    public static readonly List<MotherBrain> all = new List<MotherBrain>();

    public int networkID;
    public MotherBrainConfig motherBrainConfig;
    public Buildable[] machineBuildables = new Buildable[0];
    public Conveyor mainConveyor;
    public PowerNode powerNode = new PowerNode();
    public float normalizedPower;
    public UpdateMessage lastUpdate;

    public void OnEnable()
    {
        // The power node takes the brain's network id each time the brain is enabled.
        powerNode.networkID = networkID;
        // The Contains check stops repeated enabling from adding duplicates.
        if (!all.Contains(this))
            all.Add(this);
    }

    public void OnDisable()
    {
        all.Remove(this);
    }

    public bool Controls(GenericMachineInstanceRef machine)
    {
        foreach (Buildable buildable in machineBuildables)
        {
            // Linear scan over every buildable's instance list.
            if (buildable.machineInstances.Contains(machine))
                return true;
        }
        return false;
    }

    public static MotherBrain GetMotherBrainForMachineRef(GenericMachineInstanceRef machine)
    {
        // Returns the first brain in the list that controls the machine, or null.
        return all.Find(brain => brain.Controls(machine));
    }

    public static int GetMotherBrains(int radiusInChunks, GenericMachineInstanceRef machine, out MotherBrain results, out MotherBrain ignoreResults, out MotherBrain searched)
    {
        results = GetMotherBrainForMachineRef(machine);
        searched = results;
        ignoreResults = null;
        // An invalid machine is searched for from the world origin.
        Vector3 position = machine.isValid ? (Vector3)machine.GetGridInfo().originGridCoord : Vector3.zero;
        // Distances are compared squared; a radius of 2 chunks gives a range of 2 * CHUNK_SIZE.
        float range = radiusInChunks * MachineManager.CHUNK_SIZE;
        foreach (MotherBrain brain in all)
        {
            // Only the first other brain in range is kept in ignoreResults.
            if (brain != results && (brain.transform.position - position).sqrMagnitude <= range * range)
            {
                ignoreResults = brain;
                break;
            }
        }
        // Returns 0, 1 or 2, the count of non-null results.
        return (results != null ? 1 : 0) + (ignoreResults != null ? 1 : 0);
    }

    public static int GetMotherBrains(int networkID, out MotherBrain results, out MotherBrain ignoreResults, out MotherBrain searched)
    {
        MotherBrain found = all.Find(brain => brain.networkID == networkID);
        results = found;
        searched = found;
        // A second brain with the same network id goes into ignoreResults.
        ignoreResults = all.Find(brain => brain != found && brain.networkID == networkID);
        return (results != null ? 1 : 0) + (ignoreResults != null ? 1 : 0);
    }

    public static PowerNode FindAndAddPowerLinkedNodeToNetwork(uint machineId)
    {
        MotherBrain brain = MachineManager.Instance != null && MachineManager.Instance.TryGetMachineRef(machineId, out GenericMachineInstanceRef machine) ? GetMotherBrainForMachineRef(machine) : null;
        // With no manager, no known machine or no controlling brain, a new empty node is returned.
        return brain != null ? brain.powerNode : new PowerNode();
    }

    public void UpdatePowerDataForMotherBrain(ref float norm, MotherBrainConfig.MotherBrainSortType sortType)
    {
        float total = 0f;
        int count = 0;
        foreach (Buildable buildable in machineBuildables)
        {
            foreach (GenericMachineInstanceRef machine in buildable.machineInstances)
            {
                if (!machine.isValid || !machine.GetCommonInfo().isOn)
                    continue;
                // Each machine's ratio is divided by its definition's maxPowerLevel, with Epsilon
                // guarding against a zero level; a ratio of 0.5 at level 2 adds 0.25.
                total += machine.GetGridInfo().transientPowerRatio / Mathf.Max(buildable.machineDefinition.maxPowerLevel, Mathf.Epsilon);
                count++;
            }
        }
        // Averages over the counted machines; if none were counted, the result is 0.
        normalizedPower = count > 0 ? total / count : 0f;
        norm = normalizedPower;
    }

    public void UpdateRangeOfPowerForMotherBrain(MotherBrain brain, Buildable[] buildables, out int minOnline, out int maxOnline)
    {
        minOnline = 0;
        maxOnline = 0;
        foreach (Buildable buildable in buildables)
        {
            foreach (GenericMachineInstanceRef machine in buildable.machineInstances)
            {
                if (!machine.isValid || !machine.GetCommonInfo().isOn)
                    continue;
                maxOnline++;
                // maxOnline counts every running machine, while minOnline counts only those at or
                // above their optimal power.
                if (machine.GetGridInfo().transientPowerRatio >= buildable.machineDefinition.optimalPower)
                    minOnline++;
            }
        }
    }

    public void Host_SendMotherBrainUpdateMessage(int priority, int normalCount, int optimalCount, float norm, int minOnline, int maxOnline, bool forceUpdate, bool silent)
    {
        // Replaces the whole previous lastUpdate.
        lastUpdate = new UpdateMessage
        {
            priority = priority,
            normalCount = normalCount,
            optimalCount = optimalCount,
            normalizedPower = norm,
            minOnline = minOnline,
            maxOnline = maxOnline
        };
    }

    public void checkForMachinesUnderSlottedContainers(string action = "release")
    {
        if (mainConveyor == null)
            return;
        foreach (SlottedContainer seat in mainConveyor.seats)
        {
            // Only merged seats whose last action differs from the requested one are passed on, so
            // repeating an action leaves them alone.
            if (seat.merged && seat.mergedAction != action)
                SlottedContainer.MergedContainerPowerAction(seat, action);
        }
    }
}
