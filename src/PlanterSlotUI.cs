/*
 * Clickable planter slot with a seed slot, a growth-percentage label and a fill image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlanterSlotUI : MouseInteraction
{
	[SerializeField]
	public InventoryResourceSlotUI planterSlot;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI percentGrownText;

	[SerializeField]
	public Image fillImage;
}
