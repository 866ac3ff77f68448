/*
 * Holds one power network's totals, a lookup keyed by recipe ID and its device list;
 * AssignInfoFrom snapshots another network into this one.
 */
using System.Collections.Generic;

public class PowerNetwork
{
    public class PowerTypeLookup
    {
        public Dictionary<int, int> dict = new Dictionary<int, int>();
    }

    public float providingResources;
    public float maxUsable;
    public float maxAvailable;
    public float totalUsedResources;
    public PowerTypeLookup powerTypeLookup = new PowerTypeLookup();
    public List<GenericMachineInstanceRef> devices = new List<GenericMachineInstanceRef>();

    public void AssignInfoFrom(PowerNetwork other)
    {
        providingResources = other.providingResources;
        maxUsable = other.maxUsable;
        maxAvailable = other.maxAvailable;
        totalUsedResources = other.totalUsedResources;
        // Fresh copies, so later edits to the source dictionary or device list do not show up
        // here.
        powerTypeLookup.dict = new Dictionary<int, int>(other.powerTypeLookup.dict);
        devices = new List<GenericMachineInstanceRef>(other.devices);
    }
}
