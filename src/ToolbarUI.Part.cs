using System.Linq;

public partial class ToolbarUI
{
	public static ToolbarUI instance;

	public int currentHotbarSelection;

	public void Awake()
	{
		instance = this;
	}

	public void SetFromPlayer()
	{
		InventoryWrapper shown = InventoryUI.instance != null ? InventoryUI.instance.shownInventory : null;
		foreach (ToolbarSlotUI slot in toolbarSlots.Concat(secondarySlots))
		{
			if (slot.setResource != null)
			{
				slot.SetAvailable(shown != null && shown.GetResourceAmount(slot.setResource.UniqueId) > 0);
			}
		}
	}

	public void OnResourceRemoved(int resId)
	{
		foreach (ToolbarSlotUI slot in toolbarSlots.Concat(secondarySlots))
		{
			if (slot.setResource != null && slot.setResource.UniqueId == resId)
			{
				slot.SetAvailable(false);
			}
		}
	}
}
