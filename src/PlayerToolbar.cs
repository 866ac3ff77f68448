/*
 * Edits the networked toolbar's list of resource ids, with the null resource id marking an empty
 * slot, and selects a slot by equipping its tool when the server inventory holds one. It updates
 * the UI and networked selection along the way.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerToolbar : MonoBehaviour
{
    public const int MaximumSlotsPerArea = 10;

    public bool RemoveToolInstanceAt(int slot, bool returnToInventory, bool silent)
    {
        List<int> slots = GetComponent<Player>().networkedPlayer.toolbarSettings.slotResIds;
        // Returns false for an index past the list or a slot that is already empty.
        if (slot >= slots.Count || slots[slot] == ResourceInfo.nullInfo.UniqueId)
            return false;
        slots[slot] = ResourceInfo.nullInfo.UniqueId;
        return true;
    }

    public void AttachToolAtFirstFreeSlot(ResourceInfo info)
    {
        List<int> slots = GetComponent<Player>().networkedPlayer.toolbarSettings.slotResIds;
        // Reuses the first empty slot and appends only when none is free, so the list grows just
        // when it is full.
        int free = slots.IndexOf(ResourceInfo.nullInfo.UniqueId);
        if (free == -1)
            slots.Add(info.UniqueId);
        else
            slots[free] = info.UniqueId;
        // The UI is refreshed only if a toolbar UI instance exists.
        ToolbarUI.instance?.SetFromPlayer();
    }

    public void Select(int slot)
    {
        Player player = GetComponent<Player>();
        List<int> slots = player.networkedPlayer.toolbarSettings.slotResIds;
        // An index past the list reads as the null id; an item that isn't equippable gives null.
        var tool = ResourceInfo.GetInfo(slot < slots.Count ? slots[slot] : ResourceInfo.nullInfo.UniqueId) as EquippableResourceInfo;
        // A tool the server inventory holds none of is treated as no tool.
        if (tool != null && player.networkedPlayer.serverInventory.GetResourceAmount(tool.UniqueId) == 0)
            tool = null;
        // The hotbar index is stored even when the slot yields no tool.
        ToolbarUI.instance.currentHotbarSelection = slot;
        // Equipped before Select, so the item is already in the equipment list when it gets
        // selected.
        if (tool != null)
            player.equipment.Equip(tool);
        player.equipment.Select(tool);
        player.networkedPlayer.UpdateToolbarSelection(slot);
        // Sends the null id when no tool is selected.
        player.networkedPlayer.UpdateEquipment(tool != null ? tool.UniqueId : ResourceInfo.nullInfo.UniqueId, Vector3.zero, 0);
    }

    public bool UnattachToolAtSlot(int slot)
    {
        // Offsets the index by MaximumSlotsPerArea, so slot 2 clears index 12.
        return RemoveToolInstanceAt(slot + MaximumSlotsPerArea, true, false);
    }
}
