/*
 * Builds the research core. The inventory prediction removes one unit from
 * ResearchCoreConfig.Cost. ProcessOnHost checks placement at info.buildPosition in grey, rejects
 * any overlap, and then builds with zero variation and no parent, returning whether the build
 * succeeded.
 */
using System.Collections.Generic;

public class ResearchCoreBuildAction : BuildMachineAction
{
    public ResearchCoreBuildInfo info;

    #region Inventory
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
    {
        List<NetworkInventorySlot> changes = new List<NetworkInventorySlot>();

        changes.Add(new NetworkInventorySlot(ResearchCoreConfig.Cost, -1));

        return changes;
    }
    #endregion

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;

    // ==========================================================================

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        // A client uses its own build mode and the server uses the manager's; the same mode goes
        // to the placement check and the key.
        BuilderInfo.BuildMode buildMode = (isClient ? MachineManager.Instance.ClientBuildMode : MachineManager.Instance.BuildMode);
        // Validate placement
        if(!MachineManager.Instance.CanPlaceMachineAtPosition(sender, ResearchCoreConfig.BuildableId, PartitionKey.ZeroKey(sender.GetDisplayName()), sender.GetDisplayName(), info.buildPosition, (Direction_6Way)info.buildFacing, buildMode, ColorID.Grey))
        {
            return false;
        }

        PartitionKey key = new PartitionKey(sender.GetDisplayName(), info.buildPosition, (Direction_6Way)info.buildFacing, buildMode, ColorID.Grey);

        // Any overlap rejects the build; otherwise replaced.UID from this check goes to the build
        // call.
        if(MachineManager.Instance.CheckPlacementOverlap(key, out PartitionKey replaced))
        {
            return false;
        }

        // Tell the machine to build
        return MachineManager.Instance.TryBuildMachineAtPositionServer(sender, ResearchCoreConfig.BuildableId, replaced.UID, key, 0, 0, info.buildPosition, (Direction_6Way)info.buildFacing, 0, ColorID.Grey, out uint machineId);
    }
}
