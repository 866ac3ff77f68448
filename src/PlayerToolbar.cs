using System.Collections.Generic;
using UnityEngine;

public class PlayerToolbar : MonoBehaviour
{
    public const int MaximumSlotsPerArea = 10;

    public bool RemoveToolInstanceAt(int slot, bool returnToInventory, bool silent)
    {
        List<int> slots = GetComponent<Player>().networkedPlayer.toolbarSettings.slotResIds;
        if (slot >= slots.Count || slots[slot] == ResourceInfo.nullInfo.UniqueId)
            return false;
        slots[slot] = ResourceInfo.nullInfo.UniqueId;
        return true;
    }

    public bool UnattachToolAtSlot(int slot)
    {
        return RemoveToolInstanceAt(slot + MaximumSlotsPerArea, true, false);
    }
}
