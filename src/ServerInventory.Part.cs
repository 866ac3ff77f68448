public partial class ServerInventory
{
    /// <summary>
    /// Replaces the saved inventory with one entry per current slot, in slot order.
    /// </summary>
    public void SaveStateTo(ref SaveState.PlayerSaveInfo saveData)
    {
        saveData.inventory = new SaveState.InventorySaveInfo();
        foreach (NetworkInventorySlot slot in inventory)
        {
            saveData.inventory.slots.Add(new SaveState.InventorySaveInfo.ResourceStackSaveInfo { resourceId = slot.resID, amount = slot.quantity });
        }
    }

    public void LoadSave(SaveState.PlayerSaveInfo saveData)
    {
        RemoveAll();
        // Clearing first means a missing save leaves an empty inventory.
        if (saveData?.inventory == null)
            return;
        foreach (SaveState.InventorySaveInfo.ResourceStackSaveInfo stack in saveData.inventory.slots)
        {
            // Empty entries are dropped and slotIndex follows the new count, so saved
            // [(3,10),(-1,0),(5,2)] loads as slots 0 and 1.
            if (stack.resourceId >= 0 && stack.amount > 0)
                inventory.Add(new NetworkInventorySlot(stack.resourceId, stack.amount) { slotIndex = inventory.Count });
        }
        flagForRefresh = true;
        RefreshUI();
    }
}
