/*
 * Planter machine menu that mirrors the machine's plant slots into slot widgets. SoftRefresh reads
 * the current PlanterInstance's slot array and updates each widget's seed, percentage label and
 * fill.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanterUI : MachineMenuWithInventoryUI<PlanterInstance>
{
	/// <summary>
	/// Negative values mark the player inventory and no selection, and the output grid is index 0.
	/// </summary>
	public enum PlanterInventoryIndices
	{
		NONE = -2,
		Player = -1,
		Output = 0
	}

	[SerializeField]
	public List<PlanterSlotUI> plantSlots;

	[Space(10f)]
	public InventoryUI playerInventoryUI;

	public InventoryGridUI outputInventoryUI;

	[Space(10f)]
	[SerializeField]
	public TMPro.TextMeshProUGUI selectedInfoText;

	[Header("Button Prompts")]
	[SerializeField]
	public ControllerInventoryButtonPrompts controllerButtonPrompts;

	[SerializeField]
	public MKBInventoryButtonPrompts mkbButtonPrompts;

	public Vector2Int selectedCoords;

	public override MachineTypeEnum GetMachineEnumType()
	{
		return MachineTypeEnum.Planter;
	}

	public override void SoftRefresh()
	{
		PlanterInstance.PlantSlot[] slots = _currentMachine.Get().plantSlots;
		// The loop runs over the widget count, so the machine's slot array needs at least as many
		// entries as plantSlots.
		for (int i = 0; i < plantSlots.Count; i++)
		{
			if (slots[i].state == PlanterInstance.PlantState.Empty)
				plantSlots[i].planterSlot.Clear();
			else
				plantSlots[i].planterSlot.Set(slots[i].GetSeedId(), 1);
			// progress is a fraction from 0 to 1, so 0.456 shows as RoundToInt(45.6) = "46%" and
			// fillAmount is set to 0.456 as it is.
			plantSlots[i].percentGrownText.text = Mathf.RoundToInt(slots[i].progress * 100f) + "%";
			plantSlots[i].fillImage.fillAmount = slots[i].progress;
		}
	}
}
