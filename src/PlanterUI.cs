using System.Collections.Generic;
using UnityEngine;

public class PlanterUI : MachineMenuWithInventoryUI<PlanterInstance>
{
	/// <summary>
	/// Negative values mark inventories outside the planter, leaving 0 upward for its own
	/// inventories.
	/// </summary>
	public enum PlanterInventoryIndices
	{
		/// <summary>
		/// Marks that no inventory is chosen.
		/// </summary>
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

	/// <summary>
	/// Grid coordinates of the current selection.
	/// </summary>
	public Vector2Int selectedCoords;
}
