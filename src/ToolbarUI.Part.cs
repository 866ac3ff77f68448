/*
 * Toolbar singleton that creates the primary and secondary slots on Start and fills them from the
 * local player's saved resource IDs, with counts taken from the inventory currently open in
 * InventoryUI.
 */
using System.Collections.Generic;
using System.Linq;

public partial class ToolbarUI
{
	public static ToolbarUI instance;

	public int currentHotbarSelection;

	public void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		// Each pass adds one slot to each area, so both lists end up MaximumSlotsPerArea long.
		for (int i = 0; i < PlayerToolbar.MaximumSlotsPerArea; i++)
		{
			toolbarSlots.Add(Instantiate(toolbarSlotPrefab, primaryContainerXFM));
			secondarySlots.Add(Instantiate(toolbarSlotPrefab, secondaryContainerXFM));
		}
		if (Player.instance != null)
		{
			SetFromPlayer();
		}
	}

	public void SetFromPlayer()
	{
		InventoryWrapper shown = InventoryUI.instance != null ? InventoryUI.instance.shownInventory : null;
		int index = 0;
		// index runs through the primary slots and then the secondary ones, so secondary slot 0
		// reads resIds[MaximumSlotsPerArea]. Missing entries fall back to the null resource, which
		// is shown as an empty slot.
		foreach (ToolbarSlotUI slot in toolbarSlots.Concat(secondarySlots))
		{
			List<int> resIds = Player.instance.networkedPlayer.toolbarSettings.slotResIds;
			ResourceInfo info = ResourceInfo.GetInfo(index < resIds.Count ? resIds[index] : ResourceInfo.nullInfo.UniqueId);
			index++;
			slot.SetResource(info == ResourceInfo.nullInfo ? null : info, shown != null ? shown.GetResourceAmount(info.UniqueId) : 0);
			if (slot.setResource != null)
			{
				// With no inventory open, every slot that has a resource is marked unavailable.
				slot.SetAvailable(shown != null && shown.GetResourceAmount(slot.setResource.UniqueId) > 0);
			}
		}
	}

	public void OnResourceRemoved(int resId)
	{
		// Grays out every slot in both areas that shows the removed resource.
		foreach (ToolbarSlotUI slot in toolbarSlots.Concat(secondarySlots))
		{
			if (slot.setResource != null && slot.setResource.UniqueId == resId)
			{
				slot.SetAvailable(false);
			}
		}
	}
}
