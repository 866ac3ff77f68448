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
        BuildMode buildMode = (isClient ? GameManager.Building.ClientBuildMode : GameManager.Building.BuildMode);
        // Validate placement
        if(!GameManager.Building.CanPlaceMachineAtPosition(sender, (int)ResourceType.ResearchCore, PartitionKey.ZeroKey(sender.GetDisplayName()), sender.GetDisplayName(), info.buildPosition, (Direction)info.buildFacing, buildMode, ColorID.Grey))
        {
            return false;
        }

        PartitionKey key = new PartitionKey(sender.GetDisplayName(), info.buildPosition, (Direction)info.buildFacing, buildMode, ColorID.Grey);

        if(GameManager.Grid.CheckPlacementOverlap(key, out PartitionKey replaced))
        {
            return false;
        }

        // Tell the machine to build
        return GameManager.Grid.TryBuildMachineAtPositionServer(sender, (int)ResourceType.ResearchCore, replaced.UID, key, 0, 0, info.buildPosition, (Direction)info.buildFacing, 0, ColorID.Grey, out uint machineId);
    }
}
