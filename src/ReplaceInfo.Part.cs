/*
 * Builds the order for swapping one machine to another builder in its replace group, returning
 * false and a null result when the swap cannot apply.
 */
using System.Collections.Generic;

public partial class ReplaceInfo
{
    public ResourceStack costs;

    public static bool TryGetMachineReplaceInfo(uint machineInstanceID, int replaceOptionIndex, out ReplaceInfo replaceInfo)
    {
        replaceInfo = null;
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineInstanceID);
        if (!machine.isValid)
            return false;
        BuilderInfo current = machine.GetBuilderInfo();
        // Rejects missing groups, unreplaceable machines and indices outside buildables.
        if (current.replaceGroup == null || !current.CanBeReplaced() || replaceOptionIndex < 0 || replaceOptionIndex >= current.replaceGroup.buildables.Length)
            return false;
        BuilderInfo replacement = current.replaceGroup.buildables[replaceOptionIndex];
        // An empty slot or the machine's own builder is no replacement.
        if (replacement == null || replacement == current)
            return false;
        // Only this machine is replaced, with variation 0, and only the first building material is
        // charged, e.g. 10 of A and 4 of B cost 10 of A; no usable material gives the empty stack.
        replaceInfo = new ReplaceInfo
        {
            machineInstanceID = machineInstanceID,
            replaceOptionIndex = replaceOptionIndex,
            machineIDsToReplace = new List<uint> { machineInstanceID },
            machinesToBuildOnClient = new[]
            {
                new ClientChangeInfo
                {
                    machineIDToReplace = machineInstanceID,
                    newMachineResourceID = replacement.UniqueId,
                    newMachineVariationIndex = 0
                }
            },
            costs = replacement.buildingMaterials.Count > 0 && replacement.buildingMaterials[0].item != null
                ? new ResourceStack(replacement.buildingMaterials[0].item.UniqueId, replacement.buildingMaterials[0].amount)
                : ResourceStack.emptyStack
        };
        return true;
    }
}
