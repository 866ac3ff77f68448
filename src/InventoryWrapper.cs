/*
 * Holds an inventory as a list of network slots and keeps callers in step through three virtual
 * hooks and an optional push callback. An add fills the first stack of the id that is below its
 * cap, or appends a new slot, and repeats until the count is placed. Each step raises
 * OnAddedResource, push and RefreshUI. Transfers change one slot of another inventory or list and
 * can log the change. Removing a slot renumbers the later slots so slotIndex stays equal to list
 * position.
 */
using System;
using System.Collections.Generic;

[Serializable]
public partial class InventoryWrapper
{
    public enum Category
    {
        None,
        PlayerInventory,
        PlayerCrafting,
        BaseCrafting,
        PlayerExternalCrafting,
        ExternalMachine
    }

    public List<NetworkInventorySlot> inventory = new List<NetworkInventorySlot>();
    public Category category = Category.PlayerInventory;
    public Category craftingCategory;
    /// <summary>
    /// Called with the category, the amount and the resource id on adds and on inbound transfers.
    /// </summary>
    public Action<Category, int, int> push;
    public string loadSaveBuffer = string.Empty;
    public bool _disableResourceBulk;

    public InventoryWrapper()
    {
    }

    /// <summary>
    /// Uses the given list itself, so outside changes to it show here.
    /// </summary>
    public InventoryWrapper(List<NetworkInventorySlot> slots)
    {
        inventory = slots;
    }

    public InventoryWrapper(Category category, Action<Category, int, int> push = null)
    {
        this.category = category;
        craftingCategory = category;
        this.push = push;
    }

    public int inventoryCount => inventory.Count;

    public virtual void OnAddedResource(int resId)
    {
    }

    public virtual void OnRemovedResource(int resId)
    {
    }

    public virtual void RefreshUI()
    {
    }

    public int GetResourceAmount(int resId)
    {
        int total = 0;
        foreach (NetworkInventorySlot slot in inventory)
        {
            if (slot.resID == resId)
                total += slot.quantity;
        }
        return total;
    }

    /// <summary>
    /// Returns the first under-cap slot of the id, else inventory.Count to mean append, or -1 when
    /// the resource's cap is not positive.
    /// </summary>
    public int GetFreeSlotIndex(int resId)
    {
        int index = inventory.FindIndex(s => s.resID == resId && s.quantity < ResourceInfo.GetInfo(resId).maxItemStack);
        if (index == -1)
            return ResourceInfo.GetInfo(resId).maxItemStack > 0 ? inventory.Count : -1;
        return index;
    }

    /// <summary>
    /// Recurses on the remainder, one slot per call; a non-positive count returns 0. Example: with
    /// cap 10 and one slot at 7, adding 8 puts 3 there, then appends a slot with 5, returning 8
    /// with remainder 0.
    /// </summary>
    public int TryAddResourceOrQuantity(int resId, int count, out int remainder)
    {
        int index = GetFreeSlotIndex(resId);
        if (index == -1 || count <= 0)
        {
            remainder = Math.Max(count, 0);
            return 0;
        }
        // The append index is always the next position, which keeps slotIndex matching list
        // position.
        if (index == inventory.Count)
            inventory.Add(new NetworkInventorySlot(resId, 0) { slotIndex = index });
        NetworkInventorySlot slot = inventory[index];
        int added = Math.Min(count, ResourceInfo.GetInfo(resId).maxItemStack - slot.quantity);
        slot.quantity += added;
        inventory[index] = slot;
        remainder = count - added;
        OnAddedResource(resId);
        push?.Invoke(category, added, resId);
        RefreshUI();
        return remainder > 0 ? added + TryAddResourceOrQuantity(resId, remainder, out remainder) : added;
    }

    /// <summary>
    /// A slot with no quantity accepts anything; otherwise it must hold the same id and stay within
    /// the cap after adding count.
    /// </summary>
    public bool CanUseSlot(int slotIndex, int count, int resId)
    {
        NetworkInventorySlot slot = inventory[slotIndex];
        return slot.quantity <= 0 || (slot.resID == resId && slot.quantity + count <= ResourceInfo.GetInfo(resId).maxItemStack);
    }

    public bool TransferResources(Inventory target, int count, int slot, bool directionIn, List<NetworkInventorySlot> changeOutput = null)
    {
        // Outbound transfers pass a negative amount; an out-of-range slot or a rejected change
        // returns before anything is logged.
        if (slot < 0 || slot >= target.resources.Length || !target.resources[slot].TryAddQuantity(directionIn ? count : -count))
            return false;
        OnTransferred(target.resources[slot].resourceId, count, slot, directionIn, changeOutput);
        return true;
    }

    public bool TransferResources(List<NetworkInventorySlot> target, int count, int slot, bool directionIn, List<NetworkInventorySlot> changeOutput = null)
    {
        if (slot < 0 || slot >= target.Count)
            return false;
        // The slot is changed on a local copy and then written back to the list.
        NetworkInventorySlot targetSlot = target[slot];
        if (!targetSlot.TryAddQuantity(directionIn ? count : -count))
            return false;
        target[slot] = targetSlot;
        OnTransferred(targetSlot.resID, count, slot, directionIn, changeOutput);
        return true;
    }

    /// <summary>
    /// Logs a signed change, negative when outbound, and pushes only inbound amounts.
    /// </summary>
    private void OnTransferred(int resId, int count, int slot, bool directionIn, List<NetworkInventorySlot> changeOutput)
    {
        changeOutput?.Add(new NetworkInventorySlot(resId, directionIn ? count : -count) { slotIndex = slot });
        if (directionIn)
            push?.Invoke(category, count, resId);
    }

    /// <summary>
    /// Later slots shift down and get their slotIndex reset, so removing index 1 of 3 renumbers the
    /// old index 2 to 1.
    /// </summary>
    public void RemoveSlot(int index)
    {
        int resId = inventory[index].resID;
        inventory.RemoveAt(index);
        for (int i = index; i < inventory.Count; i++)
        {
            NetworkInventorySlot slot = inventory[i];
            slot.slotIndex = i;
            inventory[i] = slot;
        }
        OnRemovedResource(resId);
        RefreshUI();
    }

    /// <summary>
    /// Removing from the end means no renumbering is needed; the hooks still fire once per slot.
    /// </summary>
    public void RemoveAll()
    {
        while (inventory.Count > 0)
            RemoveSlot(inventory.Count - 1);
    }

    /// <summary>
    /// True only when no slot holds the id and GetFreeSlotIndex returns -1, which then happens only
    /// for a cap that is not positive.
    /// </summary>
    public bool IsStackInsideSlot(ResourceInfo info)
    {
        return !inventory.Exists(s => s.resID == info.UniqueId) && GetFreeSlotIndex(info.UniqueId) == -1;
    }

    /// <summary>
    /// Positive amounts add and succeed if anything was placed. Other amounts remove the absolute
    /// value, so zero always fails, because removal rejects non-positive counts.
    /// </summary>
    public bool IncrementResource(ResourceInfo info, int amount)
    {
        if (amount > 0)
            return TryAddResourceOrQuantity(info.UniqueId, amount, out _) > 0;
        return TryRemoveResourceOrQuantity(info.UniqueId, -amount);
    }
}
