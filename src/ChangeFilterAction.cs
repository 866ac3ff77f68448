/*
 * Changes the recipe filter on an assembler across the network. The host and each client call
 * ClearInvalidAssemblerInventoryForReassignment, which walks the assembler's input slots, relabels
 * or empties the slots the new recipe cannot use, collects the affected resources in the items
 * list, and then sets the new recipe. GetPlayerInventoryChanges turns that items list into signed
 * inventory rows. Because items is not serialized, each peer builds its own list locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

[Serializable]
public class ChangeFilterAction : NetworkAction
{
    public ChangeFilterInfo info;

    /// <summary>
    /// Produces one row per collected item. The amount is positive when the item is flagged as
    /// added and negative otherwise, so 3 not added gives -3. For assemblers both the slot index
    /// and the resource id are the to-be-built slot; otherwise both are the item's resource id.
    /// </summary>
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
    {
        var player = Player.instance;
        Debug.Assert(player.networkedPlayer.serverInventory != null);
        var machineInstance = NetworkLibrary.GetGenericMachineInstance(info.machineID);

        var result = new List<NetworkInventorySlot>();
        foreach (var item in info.items)
        {
            var difference = item.amount * (item.isAdded ? 1 : -1);
            var row = new NetworkInventorySlot
            {
                slotIndex = machineInstance.machineType == MachineTypeEnum.Assembler
                    ? AssemblerResourceSlot.TO_BE_BUILT_SLOT
                    : item.resourceId,
                resID = machineInstance.machineType == MachineTypeEnum.Assembler
                    ? AssemblerResourceSlot.TO_BE_BUILT_SLOT
                    : item.resourceId,
                quantity = difference
            };
            result.Add(row);
        }
        return result;
    }

    public override Dictionary<uint, MachineInventoryChange> GetMachineInventoryChanges()
    {
        // Machine inventory changes are never reported through this path; the dictionary is always
        // empty.
        return new Dictionary<uint, MachineInventoryChange>();
    }

    /// <summary>
    /// Works only on input slot 0 and on the first resource of each recipe. The shortfall is the
    /// old recipe's first required amount minus what slot 0 holds, so a need of 5 with 2 in the
    /// slot gives 3. Entries are added only when the shortfall is positive.
    /// </summary>
    public void GetAssemblerChanges(IMachineInstanceRef machine)
    {
        var assembler = machine.GetGenericRef().Get<AssemblerInstance>();

        List<int> typesToRemove = new List<int>();

        if (assembler.commonInfo.resourceInventories == null)
            return;
        ref var resSlot = ref assembler.GetInputInventory();

        // -1 stands for no current recipe, so asking for the same filter again changes nothing
        // here.
        var oldResourceID = assembler.targetRecipe == null ? -1 : assembler.targetRecipe.recipeId;

        if (oldResourceID != info.filterID)
        {
            if (oldResourceID != -1)
            {
                var removing = new SaveState.InventorySaveInfo.ResourceStackSaveInfo()
                {
                    amount = assembler.targetRecipe.resAmounts[0] - (!resSlot.resources[0].isEmpty ? resSlot.resources[0].amount : 0),
                    resourceId = assembler.targetRecipe.resIds[0],
                };
                if (removing.amount > 0)
                {
                    info.items.Add(removing);
                    typesToRemove.Add(removing.resourceId);
                }
            }

            // The added entry uses the old recipe's required amount but the new recipe's first
            // resource id. It is skipped when there is no old recipe.
            if (info.filterID != -1 && assembler.targetRecipe != null && GameData.instance.GetRecipe(info.filterID)?.resIds.Length > 0)
            {
                var adding = new SaveState.InventorySaveInfo.ResourceStackSaveInfo()
                {
                    amount = assembler.targetRecipe.resAmounts[0] - (!resSlot.resources[0].isEmpty ? resSlot.resources[0].amount : 0),
                    resourceId = GameData.instance.GetRecipe(info.filterID).resIds[0],
                };
                if (adding.amount > 0)
                {
                    info.items.Add(adding);
                    typesToRemove.Add(adding.resourceId);
                }
            }
        }

        var player = Player.instance;
        // This call runs with peekOnly true, so entries go only to the fresh list passed in and
        // items is left as it is.
        info.RemoveResourcesFromInventory(typesToRemove, player.networkedPlayer.serverInventory, new List<SaveState.InventorySaveInfo.ResourceStackSaveInfo>(), true, null);
    }

    public override NetworkActionInfo GetInfo() { return info; }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        // The assembler is taken by ref so that the slot edits and SetRecipe change the stored
        // instance.
        ref var assembler = ref NetworkLibrary.GetGenericMachineInstance(info.machineID).Get<AssemblerInstance>();
        info.ClearInvalidAssemblerInventoryForReassignment(ref assembler, info.filterID);

        // The host records the delta after its own clear, and the forwarded info carries the
        // machine and filter ids.
        Host_AddDelta(info);
        ForwardToClients = !info.IgnoreProcessing;
        ActionProcessed = true;
        return true;
    }

    public static void SendSetFilterNetworkAction(GenericMachineInstanceRef machineInstanceRef, int filterId)
    {
        // An invalid reference is logged and nothing is sent.
        if (!machineInstanceRef.isValid)
        {
            Debug.LogError("machineInstanceRef cannot be null.");
            return;
        }

        var info = new ChangeFilterInfo
        {
            machineID = machineInstanceRef.instanceId,
            machineType = machineInstanceRef.machineType,
            filterID = filterId,
        };

        NetworkLibrary.NetworkAction(new ChangeFilterAction { info = info });
    }
}

[Serializable]
public class ChangeFilterInfo : NetworkActionInfo
{
    public uint machineID;
    public MachineTypeEnum machineType;
    public int filterID;
    /// <summary>
    /// Not serialized, so it never travels with the action. It holds only what this peer's own
    /// processing collected.
    /// </summary>
    [NonSerialized]
    public List<SaveState.InventorySaveInfo.ResourceStackSaveInfo> items = new List<SaveState.InventorySaveInfo.ResourceStackSaveInfo>();

    public override void ProcessOnClient()
    {
        ref var assembler = ref NetworkLibrary.GetGenericMachineInstance(machineID).Get<AssemblerInstance>();
        ClearInvalidAssemblerInventoryForReassignment(ref assembler, filterID);

        // The client takes the next machine id from the action after the clear.
        MachineManager.Instance.nextMachineId = NextID;
        ActionProcessed = true;
    }

    /// <summary>
    /// Runs CheckAssemblerInventorySlot for each input slot up to slotMax, then converts the
    /// slotChanges list into the returned MachineInventoryChange. With peekOnly false, the new
    /// recipe is applied after the slots are rewritten. With peekOnly true, the recipe and every
    /// slot's contents stay as they were. Finally it scans the player's server inventory for each
    /// resource id recorded in itemsRemoved.
    /// </summary>
    public (List<SaveState.InventorySaveInfo.ResourceStackSaveInfo> items, MachineInventoryChange inv) ClearInvalidAssemblerInventoryForReassignment(ref AssemblerInstance assembler, int newSchematicResId, bool peekOnly = false)
    {
        var player = Player.instance;
        var slotChanges = new List<NetworkInventorySlot>();
        var itemsRemoved = new List<SaveState.InventorySaveInfo.ResourceStackSaveInfo>();
        var result = new MachineInventoryChange();

        // When GetRecipe gives null, every slot is treated as not for production.
        var newSchematic = GameData.instance.GetRecipe(newSchematicResId);
        for (int i = 0; i < assembler.GetInputInventory().slotMax; i++)
        {
            CheckAssemblerInventorySlot(i, newSchematic, ref assembler, ref itemsRemoved, peekOnly, slotChanges);
        }

        foreach (var change in NetworkLibrary.ConvertNetworkInventoryChangesToMachineInventoryChange(slotChanges))
        {
            result.Add(change.Key, change.Value);
        }

        if (!peekOnly)
        {
            assembler.SetRecipe(newSchematic);
        }

        RemoveResourcesFromInventory(itemsRemoved.Select(p => p.resourceId).ToList(), player.networkedPlayer.serverInventory, new List<SaveState.InventorySaveInfo.ResourceStackSaveInfo>(), peekOnly, slotChanges);
        return (itemsRemoved, result);
    }

    public void CheckAssemblerInventorySlot(int index, SchematicsRecipeData newSchematic,
        ref AssemblerInstance assembler, ref List<SaveState.InventorySaveInfo.ResourceStackSaveInfo> itemsRemoved,
        bool peekOnly, List<NetworkInventorySlot> deltas)
    {
        var slot = assembler.GetInputInventory().resources[index];
        // A slot is for production only when the new recipe exists and lists a resource at this
        // index. Index 3 against a two-resource recipe falls to the last branch.
        var isForProduction = newSchematic != null && newSchematic.resIds?.Length > Mathf.Abs(index) && index >= 0;
        if (isForProduction)
        {
            int resourceId = newSchematic.resIds[index];
            // The new schematic uses this slot, but
            // The old slot hasn't processed the required amounts.
            var neededAmount = newSchematic.resAmounts[index];
            // Room left is the stack maximum minus what the slot holds, plus the new need; an
            // empty slot uses a fixed 4. If the maximum were 100, holding 30 with a need of 5
            // would give 75.
            var roomLeft = !slot.isEmpty ? ResourceStack.MAX_ITEMS_IN_STACK - slot.amount + neededAmount : 4;
            // Holds the old recipe's resource id at this index, or -1 when there is no old recipe
            // or it is shorter.
            var assemblerRecipeAmounts = assembler.targetRecipe != null && index < assembler.targetRecipe.resIds.Length ? assembler.targetRecipe.resIds[index] : -1;
            // The slot keeps its contents when the assembler is idle or when the old recipe
            // already used the same resource here.
            if (!assembler.isCrafting
                || assemblerRecipeAmounts == resourceId)
            { // If we haven't processed anything, just swap out the filter
                int slotAmount = 0;
                if (!slot.isEmpty)
                {
                    // When peeking, the amount is capped at the need, so 10 held with a need of 4
                    // gives 4. Otherwise the whole stack counts.
                    slotAmount = peekOnly && slot.amount > neededAmount ? neededAmount : slot.amount;

                    var removing = new SaveState.InventorySaveInfo.ResourceStackSaveInfo()
                    {
                        amount = slotAmount,
                        resourceId = slot.resourceId,
                    };
                    if (removing.amount > 0)
                    {
                        items.Add(removing);
                    }

                    // Return early and do not attempt to send needless network changes.
                    if (slotAmount <= 0 && !assembler.isCrafting
                        && slot.amount == slotAmount && ResourceStack.MAX_ITEMS_IN_STACK - slot.amount == AssemblerResourceSlot.MAX_ROOM_LEFT)
                    {
                        return;
                    }
                }

                // When the held amount fits in the room left, the slot is relabelled to the new
                // resource with the same count. Otherwise only a zero-amount record is added and
                // the slot is untouched.
                if (roomLeft - slotAmount >= 0)
                {
                    itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                    {
                        resourceId = !slot.isEmpty ? slot.resourceId : ResourceStack.emptyStack.resourceId,
                        amount = !slot.isEmpty ? slotAmount : 0
                    });

                    if (!peekOnly)
                    {
                        assembler.GetInputInventory().resources[index] = new ResourceStack(resourceId, slotAmount);
                        assemblerRecipeAmounts = resourceId;
                    }
                }
                else
                { // Not enough room left for the new schematic
                    itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                    {
                        resourceId = slot.resourceId,
                        amount = 0
                    });
                }
            }
            else
            { // Our current filter is for a schematic and we have progress on it, we need to destroy the whole assembler
                // The full slot amount is recorded. Outside a peek, the slot then restarts empty
                // for the new resource, which discards the crafting progress.
                itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                {
                    resourceId = !slot.isEmpty ? slot.resourceId : ResourceStack.emptyStack.resourceId,
                    amount = !slot.isEmpty ? slot.amount : 0
                });

                if (!slot.isEmpty)
                {
                    var removing = new SaveState.InventorySaveInfo.ResourceStackSaveInfo()
                    {
                        amount = slot.amount,
                        resourceId = slot.resourceId,
                    };
                    items.Add(removing);
                }

                if (!peekOnly)
                {
                    // Always create a blank inventory for the schematic one.
                    assembler.GetInputInventory().resources[index] = new ResourceStack(resourceId, 0);
                    assemblerRecipeAmounts = resourceId;
                }
            }
        }
        else
        { // Not for production, such as not having a schematic or being higher than the amounts needed...
            // Slots beyond the new recipe, or every slot when there is no recipe, are recorded.
            // Outside a peek they are also added to items and cleared to the empty stack.
            itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
            {
                resourceId = !slot.isEmpty ? slot.resourceId : ResourceStack.emptyStack.resourceId,
                amount = !slot.isEmpty ? slot.amount : 0
            });

            if (!slot.isEmpty && !peekOnly)
            {
                items.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                {
                    amount = slot.amount,
                    resourceId =  slot.resourceId
                });

                // Always create a blank inventory for the schematic one.
                assembler.GetInputInventory().resources[index] = ResourceStack.emptyStack;
            }
        }
    }

    /// <summary>
    /// Scans every slot of the given inventory for a positive quantity whose resource id is in
    /// typesToRemove. Each match is recorded in itemsRemoved and, unless peeking, also in items.
    /// The amount is rounded up to a whole number. A null inventory does nothing.
    /// </summary>
    public void RemoveResourcesFromInventory(List<int> typesToRemove, InventoryWrapper inventory, List<SaveState.InventorySaveInfo.ResourceStackSaveInfo> itemsRemoved,
        bool peekOnly, List<NetworkInventorySlot> deltas)
    {
        if (inventory == null)
            return;
        int width = inventory.inventory.Count;
        for (int x = 0; x < width; x++)
        {
            {
                if (inventory.inventory[x].quantity > 0 && typesToRemove.Contains(inventory.inventory[x].resID))
                {
                    int removeAmount = Mathf.CeilToInt(inventory.inventory[x].quantity);

                    itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                    {
                        resourceId = inventory.inventory[x].resID,
                        amount = removeAmount,
                    });

                    if (!peekOnly)
                    {
                        items.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                        {
                            amount = removeAmount,
                            resourceId = inventory.inventory[x].resID
                        });
                    }
                }
            }
        }
    }

    public override string ToString()
    {
        return $"{nameof(machineID)}: {machineID}, {nameof(machineType)}: {machineType}, {nameof(filterID)}: {filterID}";
    }
}
