/*
 * Shared base for building actions. It works out the resource cost of a build, checks and deducts
 * that cost from a player's server inventory, and on the host records per-player build statistics
 * before a derived action adds its delta. The cost is charged only when destroyPropsOnBuild is set
 * and the build is not a cheat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

[Serializable]
public abstract partial class BuildMachineAction : NetworkAction
{
    public int resourceCostID;
    public int resourceCostAmount;
    public int recipeId;
    public bool destroyPropsOnBuild;

    /// <summary>
    /// Returns at most one entry, negative by the number of machines in the info; three machines
    /// give a change of -3. Cheating builds, and builds with destroyPropsOnBuild off, return an
    /// empty list. It reads the local player's server inventory and throws when no change can be
    /// formed for the resource.
    /// </summary>
    public List<NetworkInventorySlot> GetPlayerInventoryChanges(NetworkBuildInfo info)
    {
        List<NetworkInventorySlot> changes = new List<NetworkInventorySlot>();

        if (!info.cheating)
        {                
            if (destroyPropsOnBuild)
            {
                changes.Add(
                    ResourceCostChangeFromID(Player.instance.networkedPlayer.serverInventory, resourceCostID, -GetResourceUsageForValidatedMachines(info))
                    ?? throw new InvalidOperationException("Can't build whatever this is, it doesn't cost anything or something"));
            }
        }

        return changes;
    }

    public virtual bool CheckForResources(NetworkedPlayer player, bool isHost, bool cheating, bool actuallyTake=false)
    {
        // A cheating host skips every check and deduction.
        if (cheating && isHost)
            return true;

        if (destroyPropsOnBuild)
        {
            if (!CanUseResourceId(isHost, resourceCostID))
            {
                return false;
            }

            // Only the host or an explicit take edits the inventory, and it deducts the fixed
            // resourceCostAmount rather than a per-machine count. A null change from the lookup
            // throws here.
            if (isHost || actuallyTake)
            {
                Host_EditInventory(player.playerID, actuallyTake, ResourceCostChangeFromID(player.serverInventory, resourceCostID, -resourceCostAmount)!.Value);
            }
        }

        return true;
    }
    
    /// <summary>
    /// Host-side validation and statistics shared by derived actions. It returns false before the
    /// main game has loaded or when anything inside throws, and true otherwise, including when the
    /// sender has no player component.
    /// </summary>
    public bool ProcessOnHost(NetworkBuildInfo info, NetworkConnectionToClient sender)
    {
        if (!NetworkLibrary.IsMainGameLoaded)
        {
            Debug.Log($"Processing build action before game loaded. {info.GetType()}");
            return false;
        }

        try
        {
            var player = sender.identity.GetComponent<NetworkedPlayer>();
            if (player != null)
            { 
                if (!info.cheating)
                {
                    foreach (var machine in info.machines)
                    {
                        switch (machine.machineType)
                        {
                            case MachineTypeEnum.MotherBrain:
                                player.MotherBrainsAdded++;
                                break;
                            case MachineTypeEnum.Conveyor:
                                // Conveyors whose sub-type id is 9 are left out of the conveyor
                                // count.
                                if (machine.machineSubTypeId != 9)
                                    player.ConveyorsAdded += 1;
                                break;
                            default:
                                player.MachinesAdded++;
                                break;
                        }

                        // The carousel counter drops by one per machine but stops at zero.
                        if (player.CarouselUIController.numberOnMachineInventory != 0)
                        {
                            player.CarouselUIController.numberOnMachineInventory -= 1;
                            player.CarouselUIController.SetMachineInventoryCounter();
                        }
                    }

                    // Counts every machine in the build as near base when the build center lies
                    // within the profile's furthest placement distance of the save origin; a
                    // center 10 units away with a limit of 15 adds all machines.
                    if (MachineManager.Instance.ContainsBuildingWithProfileType(info.saveBlockProfileType)
                        && MachineManager.Instance.buildings[info.saveBlockProfileType].furthestPlacementDistance >
                        (info.center - info.saveOrigin).magnitude)
                    {
                        player.PlacingMachinesNearBase += info.machines.Length;
                    }
                }
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError($"Fucking machine! MachineID: {info.machines?.FirstOrDefault().machineId} Error {e.Message}");
            return false;
        }
    }
    
    public virtual int GetResourceUsageForValidatedMachines(NetworkBuildInfo info)
    {
        return GetNumValidMachineIDs(info);
    }

    /// <summary>
    /// Counts every entry in info.machines with no further filtering. A null array is logged and
    /// yields 0.
    /// </summary>
    public int GetNumValidMachineIDs(NetworkBuildInfo info)
    {
        int result = 0;
        if (info.machines == null)
        {
            Debug.LogError("Machines where null in GetResourceUsageForValidatedMachines");
            return result;
        }
        
        foreach (var machine in info.machines)
        {
            result++;
        }
        
        return result;
    }
}
