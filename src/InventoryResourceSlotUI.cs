/*
 * One clickable slot in the inventory grid that shows a resource icon and count and forwards
 * clicks to the shared mouse cursor buffer, using order as the slot index.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryResourceSlotUI : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] public Image icon;
	[SerializeField] public TextMeshProUGUI quantityText;

	public GameObject itemObj;
	public int order;
	public int resId = -1;
	public int quantity;

	/// <summary>
	/// A slot counts as filled only with a valid id and a positive quantity.
	/// </summary>
	public bool filled => resId >= 0 && quantity > 0;

	public void Set(int resId, int quantity)
	{
		this.resId = resId;
		this.quantity = quantity;
		icon.sprite = ResourceInfo.GetInfo(resId).icon;
		icon.enabled = filled;
		// Counts of 1 or less show no number.
		quantityText.text = quantity > 1 ? quantity.ToString() : "";
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Clicks act only when the slot sits under an InventoryUI.
		if (GetComponentInParent<InventoryUI>() == null)
			return;
		MouseCursorBuffer hand = MouseCursorBuffer.instance;
		bool right = eventData.button == PointerEventData.InputButton.Right;
		// If the cursor holds items, a click drops into this slot (right: one item, left: the
		// whole stack). Otherwise a filled slot is picked up (right: half, left: all).
		if (hand.isActive)
			hand.TryTransferToMyInventorySlot(right ? SlotTransferMode.Single : SlotTransferMode.WholeStack, order);
		else if (filled)
			hand.TryPickUpFromMyInventory(order, right ? SlotTransferMode.HalfStack : SlotTransferMode.WholeStack);
	}

	public void Clear()
	{
		resId = -1;
		quantity = 0;
		icon.sprite = null;
		icon.enabled = false;
		quantityText.text = "";
	}
}
