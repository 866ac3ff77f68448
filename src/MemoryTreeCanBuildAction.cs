/*
 * Host side of a query for a memory tree's canBuild flag. It checks that the id names a valid
 * memory tree, then writes the host's flag into the info for clients to apply.
 */
using System;
using Mirror;

[Serializable]
public class MemoryTreeCanBuildAction : NetworkAction
{
    public MemoryTreeCanBuildInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        GenericMachineInstanceRef tree = NetworkLibrary.GetGenericMachineInstance(info.memoryTreeId);
        if (!tree.isValid || tree.machineType != MachineTypeEnum.MemoryTree)
            return false;
        info.canBuild = tree.Get<MemoryTreeInstance>().canBuild;
        return true;
    }
}
