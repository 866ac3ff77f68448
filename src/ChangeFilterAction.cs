using System;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using static SaveState;
using UnityEngine;

[Serializable]
public class ChangeFilterAction : NetworkAction
{
    public ChangeFilterInfo info;

    public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
    {
        var player = Player.instance;
        Debug.Assert(player.networkedPlayer.serverInventory.logistics != null);
        var machineInstance = NetworkLibrary.GetGenericMachineInstance(info.machineID);

        var result = new List<NetworkInventorySlot>();
        foreach (var item in _state.metaData.items)
        {
            var difference = item.quantity * (item.isAdded ? 1 : -1);
            var row = new NetworkInventorySlot
            {
                slotIndex = machineInstance.machineType == MachineTypeEnum.Assembler
                    ? AssemblerResourceSlot.TO_BE_BUILT_SLOT
                    : item.resId,
                resID = machineInstance.machineType == MachineTypeEnum.Assembler
                    ? AssemblerResourceSlot.TO_BE_BUILT_SLOT
                    : item.resId,
                quantity = difference
            };
            result.Add(row);
        }
        return result;
    }

    public override Dictionary<uint, MachineInventoryChange> GetMachineInventoryChanges()
    {
        return new Dictionary<uint, MachineInventoryChange>();
    }

    public void GetAssemblerChanges(IMachineInstanceRef machine)
    {
        var assembler = machine.GetGenericRef().Get<AssemblerInstance>();

        List<int> typesToRemove = new List<int>();

        if (!HasResSlot(machine))
            return;
        ref var resSlot = ref GetResSlot(machine);

        var oldResourceID = resSlot.resourceHeldIndex < 0 ? -1 : assembler.validatedAssemblerRecipeAmounts[resSlot.resourceHeldIndex].resourceId;

        if (oldResourceID != info.filterID)
        {
            if (oldResourceID != -1)
            {
                var removing = new _ResourceStackSave()
                {
                    amount = assembler.validatedAssemblerRecipeAmounts[resSlot.resourceHeldIndex].amount - (assembler.slots[resSlot.resourceHeldIndex] != null ? assembler.slots[resSlot.resourceHeldIndex].amount : 0),
                    resourceId = oldResourceID,
                };
                if (removing.amount > 0)
                {
                    _state.metaData.items.Add(removing);
                    typesToRemove.Add(oldResourceID);
                }
            }

            // Mended: an empty slot has resourceHeldIndex -1, which this block used as an index; it now adds only for a held slot.
            if (info.filterID != -1 && resSlot.resourceHeldIndex >= 0)
            {
                var adding = new _ResourceStackSave()
                {
                    amount = assembler.validatedAssemblerRecipeAmounts[resSlot.resourceHeldIndex].amount - (assembler.slots[resSlot.resourceHeldIndex] != null ? assembler.slots[resSlot.resourceHeldIndex].amount : 0),
                    resourceId = info.filterID,
                };
                if (adding.amount > 0)
                {
                    _state.metaData.items.Add(adding);
                    typesToRemove.Add(info.filterID);
                }
            }
        }

        var player = Player.instance;
        player.networkedPlayer.serverInventory.logistics.RemoveResourcesFromInventory(typesToRemove, true);
    }

    public override NetworkActionInfo GetInfo() { return info; }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        var assembler = NetworkLibrary.GetGenericMachineInstance(info.machineID).Get<AssemblerInstance>();
        info.ClearInvalidAssemblerInventoryForReassignment(ref assembler, info.filterID);

        Host_AddDelta(info);
        ForwardToClients = !info.IgnoreProcessing;
        ActionProcessed = true;
        return true;
    }

    public static void SendSetFilterNetworkAction(GenericMachineInstanceRef machineInstanceRef, int filterId)
    {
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

    public override void ProcessOnClient()
    {
        var assembler = NetworkLibrary.GetGenericMachineInstance(machineID).Get<AssemblerInstance>();
        ClearInvalidAssemblerInventoryForReassignment(ref assembler, filterID);

        MachineManager.Instance.nextMachineId = NextID;
        ActionProcessed = true;
    }

    public (List<SaveState.InventorySaveInfo.ResourceStackSaveInfo> items, MachineInventoryChange inv) ClearInvalidAssemblerInventoryForReassignment(ref AssemblerInstance assembler, int newSchematicResId, bool peekOnly = false)
    {
        var player = Player.instance;
        var slotChanges = new List<NetworkInventorySlot>();
        var itemsRemoved = new List<SaveState.InventorySaveInfo.ResourceStackSaveInfo>();
        var result = new MachineInventoryChange
        {
            changes = new Dictionary<byte, NetworkInventorySlot>()
        };

        var newSchematic = GameData.instance.GetRecipe(newSchematicResId);
        for (int i = 0; i < assembler.slots.Length; i++)
        {
            CheckAssemblerInventorySlot(i, newSchematic, ref assembler, ref itemsRemoved, peekOnly, slotChanges);
        }

        foreach (var change in NetworkLibrary.ConvertNetworkInventoryChangesToMachineInventoryChange(slotChanges))
        {
            result.changes.Add(change.Key, change.Value);
        }

        player.networkedPlayer.serverInventory.logistics.RemoveResourcesFromInventory(itemsRemoved.Select(p => p.resourceId).ToList(), peekOnly);
        return (itemsRemoved, result);
    }

    public void CheckAssemblerInventorySlot(int index, SchematicsRecipeData newSchematic,
        ref AssemblerInstance assembler, ref List<SaveState.InventorySaveInfo.ResourceStackSaveInfo> itemsRemoved,
        bool peekOnly, List<NetworkInventorySlot> deltas)
    {
        var slot = assembler.slots[index];
        var isForProduction = newSchematic != null && newSchematic.resourceList?.Length > Mathf.Abs(index) && index >= 0;
        if (isForProduction)
        {
            int resourceId = newSchematic.resourceList[index].resource.UniqueId;
            // The new schematic uses this slot, but
            // The old slot hasn't processed the required amounts.
            var neededAmount = newSchematic.resourceList[index].amount;
            var roomLeft = slot != null ? slot.roomLeft + neededAmount : 4;
            var assemblerRecipeAmounts = assembler.validatedAssemblerRecipeAmounts[index];
            if (assemblerRecipeAmounts.resourceInProgress + assemblerRecipeAmounts.resourceProcessed <= 0
                || assemblerRecipeAmounts.resourceId == resourceId)
            { // If we haven't processed anything, just swap out the filter
                int slotAmount = 0;
                if (slot != null)
                {
                    slotAmount = peekOnly && slot.amount > neededAmount ? neededAmount : slot.amount;

                    var removing = new _ResourceStackSave()
                    {
                        amount = slotAmount,
                        resourceId = slot.stack.resource.UniqueId,
                    };
                    if (removing.amount > 0)
                    {
                        _state.metaData.items.Add(removing);
                    }

                    // Return early and do not attempt to send needless network changes.
                    if (slotAmount <= 0 && assemblerRecipeAmounts.resourceProcessed == 0
                        && slot.stack.processingAmount == 0 && slot.stack.curAmount == 0
                        && slot.stack.amount == slotAmount && slot.roomLeft == AssemblerResourceSlot.MAX_ROOM_LEFT)
                    {
                        return;
                    }
                }

                if (roomLeft - slotAmount >= 0)
                {
                    itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                    {
                        resourceId = slot != null ? slot.stack.resource.UniqueId : AssemblerResourceSlot.NO_RESOURCE,
                        amount = slot != null ? slotAmount : 0
                    });

                    if (!peekOnly)
                    {
                        assembler.slots[index] = new AssemblerResourceSlot(
                            assembler,
                            new ResourceAmount { resource = ResourceInfo.GetInfo(resourceId), amount = slotAmount },
                            roomLeft,
                            peekOnly?0: assemblerRecipeAmounts.limitCur
                        );
                        assemblerRecipeAmounts.resourceId = resourceId;
                    }
                }
                else
                { // Not enough room left for the new schematic
                    itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                    {
                        resourceId = slot.stack.resource.UniqueId,
                        amount = 0
                    });
                }
            }
            else
            { // Our current filter is for a schematic and we have progress on it, we need to destroy the whole assembler
                itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                {
                    resourceId = slot != null ? slot.stack.resource.UniqueId : AssemblerResourceSlot.NO_RESOURCE,
                    amount = slot != null ? slot.amount : 0
                });

                if (slot != null)
                {
                    var removing = new _ResourceStackSave()
                    {
                        amount = slot.amount,
                        resourceId = slot.stack.resource.UniqueId,
                    };
                    _state.metaData.items.Add(removing);
                }

                if (!peekOnly)
                {
                    // Always create a blank inventory for the schematic one.
                    assembler.slots[index] = new AssemblerResourceSlot(
                        assembler,
                        new ResourceAmount { resource = ResourceInfo.GetInfo(resourceId), amount = 0 },
                        AssemblerResourceSlot.MAX_ROOM_LEFT,
                        assemblerRecipeAmounts.limitCur
                    );
                    assemblerRecipeAmounts.resourceId = resourceId;
                }
            }
        }
        else
        { // Not for production, such as not having a schematic or being higher than the amounts needed...
            itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
            {
                resourceId = slot != null ? slot.stack.resource.UniqueId : AssemblerResourceSlot.NO_RESOURCE,
                amount = slot != null ? slot.amount : 0
            });

            if (slot != null && !peekOnly)
            {
                _state.metaData.items.Add(new _ResourceStackSave
                {
                    amount = slot.amount,
                    resourceId =  slot.stack.resource.UniqueId
                });

                // Always create a blank inventory for the schematic one.
                assembler.slots[index] = new AssemblerResourceSlot(
                    assembler,
                    default,
                    AssemblerResourceSlot.MAX_ROOM_LEFT,
                    0
                );

                assembler.validatedAssemblerRecipeAmounts[index].resourceId = AssemblerResourceSlot.NO_RESOURCE;
            }
        }
    }

    public void RemoveResourcesFromInventory(List<int> typesToRemove, ref Inventory inventory, List<SaveState.InventorySaveInfo.ResourceStackSaveInfo> itemsRemoved,
        bool peekOnly, List<NetworkInventorySlot> deltas)
    {
        int width = inventory.itemSlotRowsByComponent[ItemType.logistics][0].slots.Length;
        int height = inventory.itemSlotRowsByComponent[ItemType.logistics].Count;
        for (int y = 0; y < height; y++)
        {
            var row = inventory.itemSlotRowsByComponent[ItemType.logistics][y];
            for (int x = 0; x < width; x++)
            {
                if (row.itemDisplaySlots[x].HasItemLeft() && typesToRemove.Contains(row.itemDisplaySlots[x].info.resId))
                {
                    int removeAmount = Mathf.CeilToInt(row.itemDisplaySlots[x].display.amount);

                    itemsRemoved.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo
                    {
                        resourceId = row.itemDisplaySlots[x].info.resId,
                        amount = removeAmount,
                    });

                    if (!peekOnly)
                    {
                        _state.metaData.items.Add(new _ResourceStackSave
                        {
                            amount = removeAmount,
                            resourceId = row.itemDisplaySlots[x].info.resId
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
