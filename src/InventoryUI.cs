/*
 * Mirrors an InventoryWrapper into a fixed list of slot widgets. While mainMenuActive is set,
 * LateUpdate rewrites every widget by position from the wrapper's list. The add and remove
 * handlers patch a single widget instead. The static instance is set on Awake and cleared on
 * destroy only if it still points here.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryUI : MonoBehaviour
{
	public static InventoryUI instance;
	public static bool overWeightLimit;

	[SerializeField] public List<InventoryResourceSlotUI> slots;

	public InventoryWrapper shownInventory;
	public bool mainMenuActive;

	public void Awake()
	{
		instance = this;
	}

	public void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void LateUpdate()
	{
		if (mainMenuActive)
			OnUpdateUI();
	}

	public void HardRefreshFromNetwork()
	{
		OnUpdateUI();
	}

	public void OnAddResource(NetworkInventorySlot slot)
	{
		// Prefers the widget already showing that id, then the first empty one; if there is
		// neither, the update is dropped.
		InventoryResourceSlotUI slotUI = slots.Find(s => s.filled && s.resId == slot.resID) ?? slots.Find(s => !s.filled);
		if (slotUI != null)
			slotUI.Set(slot.resID, slot.quantity);
	}

	public void OnRemoveResource(int resId)
	{
		InventoryResourceSlotUI slotUI = slots.Find(s => s.filled && s.resId == resId);
		if (slotUI != null)
			slotUI.Clear();
	}

	public void OnUpdateUI()
	{
		// A null wrapper clears every widget.
		List<NetworkInventorySlot> contents = shownInventory != null ? shownInventory.inventory : new List<NetworkInventorySlot>();
		for (int i = 0; i < slots.Count; i++)
		{
			if (i < contents.Count && contents[i].quantity > 0)
				slots[i].Set(contents[i].resID, contents[i].quantity);
			else
				slots[i].Clear();
		}
	}
}
