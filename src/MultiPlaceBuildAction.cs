/*
 * Places one machine type at many grid positions in a single network action.
 * GetPlayerInventoryChanges turns each entry of info.allCosts into a negative slot change for the
 * client's inventory prediction. On the server (isClient false), ProcessOnHost first rejects the
 * action unless the buildable is a wall or floor or the IncreasedLogistics rule is enabled, and
 * rejects any nonzero build parent. It then validates and builds each position in order. A
 * position that fails validation or building is logged and skipped instead of failing the action.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiPlaceBuildAction : BuildMachineAction
{
    /// <summary>
    /// Holds the grid positions, per-entry costs, facing, color, variation, parent and the world
    /// position that matches allPositions[0].
    /// </summary>
    public MultiPlaceBuildInfo info;

    #region Inventory
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
    {
        List<NetworkInventorySlot> changes = new List<NetworkInventorySlot>();

        foreach (KeyValuePair<InventorySlot, ResourceStack> item in info.allCosts)
        {
            // Amounts are negated because these entries are removals; for example, a cost stack of
            // 3 becomes -3 in its slot.
            changes.Add(new NetworkInventorySlot(item.Key, -item.Value.amount));
        }

        return changes;
    }
    #endregion

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo() => info;

    // ==========================================================================

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        string player = sender.GetDisplayName();
        // The builder's net ID is taken from the sending connection, replacing whatever the client
        // put in the info.
        info.builderNetId = sender.identity.netId;

        // Extra safety due to gamerules being archived / removed
        if (isClient == false && MachineManager.IsWallOrFloor(info.buildResourceID) == false && RuleSystem.instance.ActiveRules.GetGameRuleEnabled(RuleSystem.KeyToGameRule[GameRuleType.IncreasedLogistics]) == false)
        {
            Debug.LogFormatted("Invalid multi-place build action {0} on server, building machine type is not wall or floor {1} and player does not have the increased logistics rule {2}.", actionID, info.buildResourceID, player);
            return false;
        }

        // A client uses its own build mode, and the server uses the manager's mode; the chosen
        // mode goes into every partition key below.
        BuilderInfo.BuildMode buildMode = (isClient ? MachineManager.Instance.ClientBuildMode : MachineManager.Instance.BuildMode);
        // Like the rule check above, this parent check runs only on the server; a client skips
        // both.
        if (isClient == false && info.buildParentId != 0)
        {
            Debug.LogFormatted("Invalid multi-place build action {0} on server, multi placing wouldn't make sense when building on a machine? {1} and player does not have the increased logistics rule {2}.", actionID, info.buildResourceID, player);
            return false;
        }

        for (int i = 0; i < info.allPositions.Count; i++)
        {
            Vector3Int pos = info.allPositions[i];
            // Each position gets its own key, built from the sender's name and that position plus
            // the shared facing, build mode and color.
            PartitionKey key = new PartitionKey(player, pos, (Direction_6Way)info.buildFacing, buildMode, (ColorID)info.buildColorID);

            // Validate placement (registry)
            if (!MachineManager.Instance.ValidatePlacementNew(key, out PartitionKey replaced))
            {
                // A rejected position is only logged; the loop continues with the remaining
                // positions.
                Debug.LogFormatted("Invalid multi-place build action {0} on server, {1} at {2} is not valid.", actionID, info.buildResourceID, pos.ToString());
                continue;
            }

            // Point where we want it to be world position
            Vector3 buildPos = info.buildWorldPos + info.allPositions[i] - info.allPositions[0];

            // The world position is shifted by this position's grid distance from the first one.
            // For example, buildWorldPos (10.5,0,4.5) with allPositions[0]=(3,0,1) and
            // allPositions[i]=(5,0,1) gives (12.5,0,4.5). replaced.UID comes from the validation
            // above.
            if (!MachineManager.Instance.TryBuildMachineAtPositionServer(sender, info.buildResourceID, replaced.UID, key, info.variationId, pos, buildPos, info.buildFacing, info.buildParentId, info.buildColorID, out uint machineId))
            {
                Debug.LogFormatted("Invalid multi-place build action {0} on server, failed to build.", actionID);
                continue;
            }
            else
            {
                // Placement analytics are logged on the server only when UpdateTasksForPlayer
                // returns false.
                if (isClient == false && !DialogueEvaluator.UpdateTasksForPlayer(sender, info.buildResourceID))
                {
                    DialogueEvaluator.LogPlayerAnalyticsPlacedMachine(sender, info.buildResourceID);
                }

                // With putInInventory, the server removes allCosts[i] from the sender and, only if
                // that removal succeeds, adds the new machine to the inventory as a
                // MachineRemovalInfo.
                if (isClient == false && info.putInInventory)
                {
                    GenericMachineInstanceRef machine;
                    MachineManager.Instance.TryGetMachineWithInstanceID(machineId, sender, out machine);
                    ResourceStack instance;
                    bool success = sender.Inventory().TryRemoveItemsFromInventory(info.allCosts[i], true, out instance); // remove the extra item from the player's inv
                    if (success)
                    {
                        sender.Inventory().AddItem(new MachineRemovalInfo(machine, machine.data), out int remainder);
                    }
                    else
                    {
                        Debug.LogError("Failed to remove item stored in bp from player's inventory!");
                    }
                }
            }
        }


        // Returns true once past the up-front checks, even if every position was skipped.
        return true;
    }
}
