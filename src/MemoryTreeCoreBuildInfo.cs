/*
 * Names a memory tree and a core resource, which defaults to ResearchCoreConfig.Cost. On host and
 * client alike, AddCore puts one unit into the tree's first inventory, flags the tree to recheck
 * its build status and refreshes its inventory state.
 */
using System;

[Serializable]
public class MemoryTreeCoreBuildInfo : NetworkActionInfo
{
    public uint memoryTreeId;
    public int coreResId = ResearchCoreConfig.Cost;

    public override void ProcessOnClient()
    {
        AddCore();
        ActionProcessed = true;
    }

    public bool AddCore()
    {
        GenericMachineInstanceRef tree = NetworkLibrary.GetGenericMachineInstance(memoryTreeId);
        if (!tree.isValid || tree.machineType != MachineTypeEnum.MemoryTree)
            return false;
        tree.GetInventory(0).TryAddResourceOrQuantity(coreResId, 1, out int remainder);
        tree.Get<MemoryTreeInstance>().needCheckBuildStatus = true;
        tree.instListRef.RefreshInventoryState(tree.instIndex);
        // True only when the whole unit fit; the flag and the refresh happen either way.
        return remainder == 0;
    }

    public override string ToString()
    {
        return $"{nameof(memoryTreeId)}: {memoryTreeId}, {nameof(coreResId)}: {coreResId}";
    }
}
