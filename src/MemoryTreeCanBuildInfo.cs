/*
 * Carries a memory tree id and its canBuild flag. On a client it copies the flag onto the local
 * tree when the id resolves to a valid memory tree, and does nothing otherwise.
 */
using System;

[Serializable]
public class MemoryTreeCanBuildInfo : NetworkActionInfo
{
    public uint memoryTreeId;
    public bool canBuild;

    public override void ProcessOnClient()
    {
        GenericMachineInstanceRef tree = NetworkLibrary.GetGenericMachineInstance(memoryTreeId);
        if (tree.isValid && tree.machineType == MachineTypeEnum.MemoryTree)
            tree.Get<MemoryTreeInstance>().canBuild = canBuild;
    }

    public override string ToString()
    {
        return $"{nameof(memoryTreeId)}: {memoryTreeId}, {nameof(canBuild)}: {canBuild}";
    }
}
