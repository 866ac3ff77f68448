/*
 * Groups powered machines into connected networks with a union-find over a map of parent IDs, then
 * reuses PowerNetwork objects by list position to hold each group's totals. Refresh ends by
 * writing every grouped device's share of available power into its grid info; Join and Find are
 * the union-find helpers.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerNetworkLookup
{
    public readonly List<PowerNetwork> networks = new List<PowerNetwork>();

    public int GetIndex(PowerNetwork network)
    {
        return networks.IndexOf(network);
    }

    public PowerNetwork Get(int index)
    {
        return index >= 0 && index < networks.Count ? networks[index] : null;
    }

    public void Refresh(MachineManager manager)
    {
        var roots = new Dictionary<uint, uint>();
        foreach (GenericMachineInstanceRef machine in manager.machineRefById.Values)
        {
            // Generators, consumers, gearboxes and high voltage cables each start as their own
            // root; all other machines are left out.
            if (machine.IsPowerGenerator() || machine.GetPowerInfo().requiresPower || machine.IsInMachineGroups(MachineTypeGroup.Gearboxes) || machine.machineType == MachineTypeEnum.HighVoltageCable)
                roots[machine.instanceId] = machine.instanceId;
        }
        var members = new List<uint>(roots.Keys);
        foreach (uint id in members)
        {
            GenericMachineInstanceRef machine = manager.machineRefById[id];
            GridInfo grid = machine.GetGridInfo();
            // Each member checks both ports: axles use the axle port cell, others round the port's
            // world position to a cell.
            for (int port = 0; port < 2; port++)
                Join(roots, manager, id, machine.machineType == MachineTypeEnum.Axle ? AxleDefinition.GetPortLocation(grid, port) : Vector3Int.RoundToInt(AxlePortConnection.ForMachine(machine, port).worldPosition));
            // Cables also connect at their far end, origin plus endPos.
            if (machine.machineType == MachineTypeEnum.HighVoltageCable)
                Join(roots, manager, id, Vector3Int.RoundToInt(grid.originGridCoord + grid.endPos));
        }

        var byRoot = new Dictionary<uint, PowerNetwork>();
        foreach (uint id in members)
        {
            // A new root takes networks[byRoot.Count], appending only when the list runs out; e.g.
            // 3 old networks and 2 groups reuse and clear slots 0 and 1, and the third is removed
            // below.
            if (!byRoot.TryGetValue(Find(roots, id), out PowerNetwork network))
            {
                if (byRoot.Count == networks.Count)
                    networks.Add(new PowerNetwork());
                network = byRoot[Find(roots, id)] = networks[byRoot.Count];
                network.devices.Clear();
                network.powerTypeLookup.dict.Clear();
                network.maxAvailable = network.maxUsable = 0f;
            }
            GenericMachineInstanceRef device = manager.machineRefById[id];
            network.devices.Add(device);
            // The negated value from GetPowerConsumption feeds both maxUsable and the assembler
            // recipe lookup.
            int consumption = -device.GetBuilderInfo().runtimePowerSettings.GetPowerConsumption();
            if (device.IsPowerGenerator())
                network.maxAvailable += device.GetPowerInfo().kinePowerDelta;
            else if (device.GetPowerInfo().requiresPower)
                network.maxUsable += consumption;
            // Assemblers sharing a recipe write one entry, so the last visited wins.
            if (device.machineType == MachineTypeEnum.Assembler && device.Get<AssemblerInstance>().targetRecipe != null)
                network.powerTypeLookup.dict[device.Get<AssemblerInstance>().targetRecipe.recipeId] = consumption;
        }
        networks.RemoveRange(byRoot.Count, networks.Count - byRoot.Count);

        foreach (PowerNetwork network in networks)
        {
            // Supply is capped by demand; e.g. maxAvailable 50 and maxUsable 100 give ratio 0.5,
            // and zero demand gives 1 if anything generates, else 0.
            network.providingResources = network.totalUsedResources = Mathf.Min(network.maxAvailable, network.maxUsable);
            float ratio = network.maxUsable > 0f ? network.providingResources / network.maxUsable : network.maxAvailable > 0f ? 1f : 0f;
            foreach (GenericMachineInstanceRef device in network.devices)
            {
                device.GetGridInfo().isConnectedToGrid = true;
                device.GetGridInfo().transientPowerRatio = ratio;
            }
        }
        if (!networks.Contains(NetworkLookup.singleton.referencedPowerNetwork))
            NetworkLookup.singleton.referencedPowerNetwork = null;
    }

    static void Join(Dictionary<uint, uint> roots, MachineManager manager, uint id, Vector3Int cell)
    {
        // Only cells holding another member count; that member's root is pointed at this member's
        // root.
        if (manager.TryGetMachineAt(cell, out GenericMachineInstanceRef other) && roots.ContainsKey(other.instanceId))
            roots[Find(roots, other.instanceId)] = Find(roots, id);
    }

    static uint Find(Dictionary<uint, uint> roots, uint id)
    {
        // Walks parents up to the self-parented root without shortening the path; id must be a
        // key.
        while (roots[id] != id)
            id = roots[id];
        return id;
    }
}
