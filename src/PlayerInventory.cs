using UnityEngine;

[System.Serializable]
public class PlayerInventory : InventoryWrapper
{
    public void HardRefreshFromNetwork()
    {
        InventoryUI.instance?.HardRefreshFromNetwork();
    }

    /// <summary>
    /// Copies the first inventoryCount slots in order, so index i of the result matches inventory
    /// index i.
    /// </summary>
    public NetworkInventorySlot[] ToNetworkDiffs()
    {
        NetworkInventorySlot[] diffs = new NetworkInventorySlot[this.inventoryCount];
        for (int i = 0; i < this.inventoryCount; ++i)
        {
            diffs[i] = this.inventory[i];
        }
        return diffs;
    }

    /// <summary>
    /// Keyed by resourceId: an unknown id is appended, and a known id with amount zero or less
    /// removes the slot.
    /// </summary>
    public void SetFromNetwork(NetworkInventorySlot slot, bool onHost)
    {
        // The host already holds this inventory locally, so applying the synced copy would only
        // write its own data back.
        if (onHost)
            return; // if this is host, then this is our own data, so no need to change anything

        int index = this.inventory.FindIndex((NetworkInventorySlot s) => s.resID == slot.resID);

        // A new slot is added even when its amount is zero or below, because the removal check
        // applies only to slots already present.
        if (index == -1)
        {
            this.inventory.Add(slot);
            index = this.inventory.Count - 1;
        }
        else if (slot.quantity <= 0) // if count is 0, remove resoruce stack
        {
            RemoveSlot(index);
            return;
        }

        this.inventory[index] = slot;

        // sanity
        if (inventory[index].quantity != slot.quantity)
            Debug.LogError($"SetFromNetwork: {inventory[index].quantity} != {slot.quantity}");
    }

    public void SetFromNetwork(Mirror.SyncIDictionary<int, NetworkInventorySlot>.Operation op, int key, NetworkInventorySlot slot)
    {
        switch (op)
        {
            // OP_SET falls through to OP_ADD, since both end up upserting by resourceId.
            case Mirror.SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_SET:
            // don't do anything special here, it is like ADD
            case Mirror.SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_ADD:
                SetFromNetwork(slot, Mirror.NetworkServer.active); break;
            case Mirror.SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_CLEAR: 
                this.inventory.Clear();
                break;
            case Mirror.SyncIDictionary<int, NetworkInventorySlot>.Operation.OP_REMOVE: 
                // The host keeps no copy, as for adds. A client finds the slot by resourceId rather
                // than key; if no slot matches, FindIndex returns -1 and RemoveAt throws.
                if (!Mirror.NetworkServer.active)
                    inventory.RemoveAt(inventory.FindIndex((NetworkInventorySlot s) => s.resID == slot.resID));
                ToolbarUI.instance.SetFromPlayer();
                break;
        }
    }

    public override void OnAddedResource(int resId)
    {
        InventoryUI.instance?.OnAddResource(inventory.Find(obj => obj.resID == resId));
    }

    public override void OnRemovedResource(int resId)
    {
        InventoryUI.instance?.OnRemoveResource(resId);
        ToolbarUI.instance?.OnResourceRemoved(resId);
    }

    public override void RefreshUI()
    {
        InventoryUI.instance?.OnUpdateUI();
    }
}
