/*
 * Extends the list-based inventory with machine snapshots, removals, hidden slots and item adds.
 * The machine constructor flattens every slot of every machine inventory into the list. It keeps
 * empty slots with quantity 0 and records each slot's inventory and slot indices. Removals check
 * the total first and then drain from the end, deleting slots that reach zero.
 */
using System;
using System.Collections.Generic;

public partial class InventoryWrapper
{
    public GenericMachineInstanceRef machineInstance;

    public readonly List<SaveState.BuildableSaveData> removedMachines = new List<SaveState.BuildableSaveData>();

    public InventoryWrapper(GenericMachineInstanceRef machine)
    {
        category = Category.ExternalMachine;
        craftingCategory = Category.ExternalMachine;
        machineInstance = machine;
        // An invalid machine leaves the list empty but still marks the wrapper as an external
        // machine.
        if (!machine.isValid)
            return;
        Inventory[] inventories = machine.GetInventoriesList();
        for (int i = 0; i < inventories.Length; i++)
        {
            for (int j = 0; j < inventories[i].resources.Length; j++)
            {
                ResourceStack stack = inventories[i].resources[j];
                inventory.Add(new NetworkInventorySlot(stack.resourceId, stack.isEmpty ? 0 : stack.amount) { slotIndex = j, inventoryIndex = i });
            }
        }
    }

    /// <summary>
    /// With peekOnly set, the method only answers whether the amount is available.
    /// </summary>
    public bool TryRemoveResourceOrQuantity(int resId, int count, bool peekOnly = false)
    {
        if (count <= 0 || GetResourceAmount(resId) < count)
            return false;
        if (peekOnly)
            return true;
        int left = count;
        // Iterating backward keeps earlier indices valid while RemoveSlot deletes and renumbers.
        // Example: slots of 4 and 3, removing 5, delete the 3 and leave 2 in the first slot.
        for (int i = inventory.Count - 1; i >= 0 && left > 0; i--)
        {
            if (inventory[i].resID != resId)
                continue;
            NetworkInventorySlot slot = inventory[i];
            int take = Math.Min(left, slot.quantity);
            slot.quantity -= take;
            left -= take;
            if (slot.quantity <= 0)
            {
                RemoveSlot(i);
            }
            else
            {
                inventory[i] = slot;
                RefreshUI();
            }
        }
        return true;
    }

    /// <summary>
    /// Checks the local list only: available is the id's total (0 for a negative id), and
    /// slotIdsInvolved holds the stringified indices of non-empty matching slots. An empty cost
    /// always passes.
    /// </summary>
    public bool CanRemoveItemCountFromPlayerInventory_ClientApproximation(string playerName, ResourceStack cost, out int available, out List<string> slotIdsInvolved)
    {
        available = cost.resourceId >= 0 ? GetResourceAmount(cost.resourceId) : 0;
        slotIdsInvolved = new List<string>();
        for (int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i].resID == cost.resourceId && inventory[i].quantity > 0)
                slotIdsInvolved.Add(i.ToString());
        }
        return cost.isEmpty || available >= cost.amount;
    }

    /// <summary>
    /// On success removed echoes the cost; on failure it becomes the empty stack.
    /// </summary>
    public bool TryRemoveItemsFromInventory(ResourceStack cost, bool removeAll, out ResourceStack removed)
    {
        removed = cost;
        if (cost.isEmpty)
            return true;
        if (!TryRemoveResourceOrQuantity(cost.resourceId, cost.amount))
        {
            removed = ResourceStack.emptyStack;
            return false;
        }
        return true;
    }

    /// <summary>
    /// The listed slots only gate the check: if they hold enough, removal still drains the whole
    /// list from the end. Non-numeric or out-of-range ids are ignored.
    /// </summary>
    public bool TryRemoveItemsFromInventory(ResourceStack cost, List<string> limitToPopulatedInventorySlots, out ResourceStack removed)
    {
        removed = ResourceStack.emptyStack;
        if (cost.isEmpty)
            return true;
        int available = 0;
        foreach (string slotId in limitToPopulatedInventorySlots)
        {
            if (int.TryParse(slotId, out int index) && index >= 0 && index < inventory.Count && inventory[index].resID == cost.resourceId)
                available += inventory[index].quantity;
        }
        if (available < cost.amount || !TryRemoveResourceOrQuantity(cost.resourceId, cost.amount))
            return false;
        removed = cost;
        return true;
    }

    /// <summary>
    /// Refined resources count as having a hidden slot.
    /// </summary>
    public bool HasHiddenResourceSlot(ResourceInfo info) => info.isRefinedResource;

    /// <summary>
    /// Normal adds follow the stacking rules. Hidden adds put the whole count on the first slot
    /// with that id, or on a new slot at the end, ignoring the cap. They raise only OnAddedResource
    /// and report no leftover.
    /// </summary>
    public (int added, int leftOver) AddResource(ResourceInfo info, int count, bool toHiddenSlot = false)
    {
        if (!toHiddenSlot)
            return (TryAddResourceOrQuantity(info.UniqueId, count, out int leftOver), leftOver);
        int index = inventory.FindIndex(s => s.resID == info.UniqueId);
        if (index == -1)
            inventory.Add(new NetworkInventorySlot(info.UniqueId, 0) { slotIndex = index = inventory.Count });
        NetworkInventorySlot slot = inventory[index];
        slot.quantity += count;
        inventory[index] = slot;
        OnAddedResource(info.UniqueId);
        return (count, 0);
    }

    /// <summary>
    /// The machine's save data is kept even when its one-item stack doesn't fit.
    /// </summary>
    public bool AddItem(MachineRemovalInfo item, out int remainder)
    {
        removedMachines.Add(item.data);
        return AddItem(new ResourceStack(item.data.resId, 1), out remainder);
    }

    /// <summary>
    /// An empty stack adds nothing and returns false; otherwise the method returns true only when
    /// everything fit.
    /// </summary>
    public bool AddItem(ResourceStack item, out int remainder)
    {
        if (item.isEmpty)
        {
            remainder = 0;
            return false;
        }
        TryAddResourceOrQuantity(item.resourceId, item.amount, out remainder);
        return remainder == 0;
    }
}
