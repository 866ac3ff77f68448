/*
 * Moves one resource between a player's server inventory and a single slot of a machine inventory.
 * A positive quantity deposits from the player into the slot, a negative one withdraws to the
 * player, and zero is rejected. With peekOnly every check runs but nothing changes; after a real
 * move the machine refreshes its inventory state.
 */
using System;

[Serializable]
public class ExchangeMachineInfo : NetworkActionInfo
{
    public uint machineId;
    public int inventoryIndex;
    public int slotIndex;
    public int resId;
    public int quantity;

    public override void ProcessOnClient()
    {
        Exchange(NetworkLibrary.GetPlayer(senderNetId), false);
        ActionProcessed = true;
    }

    public bool Exchange(NetworkedPlayer player, bool peekOnly)
    {
        GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineId);
        if (player == null || !machine.isValid || quantity == 0 || inventoryIndex < 0 || inventoryIndex >= machine.GetInventoriesList().Length)
            return false;
        Inventory inventory = machine.GetInventory(inventoryIndex);
        if (slotIndex < 0 || slotIndex >= inventory.resources.Length)
            return false;
        ResourceStack slot = inventory.resources[slotIndex];
        if (quantity > 0)
        {
            int held = slot.isEmpty ? 0 : slot.amount;
            // A deposit needs an empty or same-resource slot, a total within the stack limit,
            // machine validation for that inventory, and enough in the player's inventory; e.g. 30
            // held plus 40 with maxItemStack 50 fails.
            if ((!slot.isEmpty && slot.resourceId != resId) || held + quantity > ResourceInfo.GetInfo(resId).maxItemStack
                || !machine.instListRef.ValidateAddResources(machine.instIndex, resId, inventoryIndex, out _, machine.instListRef.GetSourceDef().GetAddResourcesValidation(inventoryIndex))
                || !player.serverInventory.TryRemoveResourceOrQuantity(resId, quantity, peekOnly: true))
                return false;
            if (peekOnly)
                return true;
            player.serverInventory.TryRemoveResourceOrQuantity(resId, quantity);
            inventory.resources[slotIndex] = new ResourceStack(resId, held + quantity);
        }
        else
        {
            // A withdrawal needs at least -quantity in the slot; e.g. quantity -10 with 8 held
            // fails.
            if (slot.isEmpty || slot.resourceId != resId || slot.amount < -quantity)
                return false;
            if (peekOnly)
                return true;
            int added = player.serverInventory.TryAddResourceOrQuantity(resId, -quantity, out int remainder);
            // Only the amount the player's inventory actually accepted leaves the slot, and an
            // emptied slot becomes the shared empty stack.
            slot.amount -= added;
            inventory.resources[slotIndex] = slot.amount > 0 ? slot : ResourceStack.emptyStack;
        }
        machine.instListRef.RefreshInventoryState(machine.instIndex);
        return true;
    }

    public override string ToString()
    {
        return $"{nameof(machineId)}: {machineId}, {nameof(inventoryIndex)}: {inventoryIndex}, {nameof(slotIndex)}: {slotIndex}, {nameof(resId)}: {resId}, {nameof(quantity)}: {quantity}";
    }
}
