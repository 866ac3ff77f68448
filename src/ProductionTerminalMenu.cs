/*
 * Production terminal menu that shows the next tier's resource requirements and lets the player
 * request an upgrade. OnOpen records the current tier. Each SoftRefresh compares the machine's
 * tier with the recorded one so the celebration plays once per change, then rebuilds the
 * requirement list, energy labels and button state. OnClickUpgrade sends a network action only if
 * the last refresh judged the upgrade affordable.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class ProductionTerminalMenu : MachineMenuWithInventoryUI<ProductionTerminalInstance>
{
	public enum ProductionTerminalInventoryIndices
	{
		NONE = -2,
		Player = -1,
		Input = 0
	}

	public const string TERMINAL_TITLE_LOC_HASH = "E7BCCA83AC80068DC02FF85D1256D4C3F5F6F87922EB6ED96C478CB39E7294BB";

	public const string RESOURCE_LOC_HASH = "E1E940A77042125E28DD900095741F2EBCFEA0E59B67B3A66A698A12D1792159";

	public const string ENERGY_RESOURCE_LOC_HASH = "452C7B6D5F63EC51D5705ACB55121FEAA21A97FE341895272DEFFA02BD94BDEF";

	public InventoryUI playerInventoryUI;

	public InventoryUI inputInventoryUI;

	[Space(10f)]
	[SerializeField]
	public List<GrayedOutInventoryItem> inputGrayedOut;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI upgradeResourceList;

	[Space(10f)]
	[SerializeField]
	public ControllerInventoryButtonPrompts controllerBPs;

	[SerializeField]
	public MKBInventoryButtonPrompts mkbBPs;

	[SerializeField]
	public ButtonPromptUI controllerUpgradeStationBP;

	[Space(10f)]
	[SerializeField]
	public ProductionTerminalUpgradeButton mouseUpgradeButton;

	[SerializeField]
	public GameObject closeButton;

	[Space(10f)]
	[SerializeField]
	public Color validColor;

	[SerializeField]
	public Color invalidColor;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI menuTitle;

	[SerializeField]
	public TextMeshProUGUI energyAvailable;

	[SerializeField]
	public TextMeshProUGUI energyRequired;

	[SerializeField]
	public TextMeshProUGUI rewardMessageTMPro;

	[Space(10f)]
	[SerializeField]
	public ProductionTerminalDefinition popupTriggerTerminal;

	[Space(10f)]
	[SerializeField]
	public ProductionTerminalCelebration celebration;

	[Space(10f)]
	[Header("Terminal Inventory")]
	[SerializeField]
	public MouseInteraction resourceDropbox;

	[SerializeField]
	public CanvasGroup dropboxHighlight;

	public int prevUpgrade;

	public bool upgradedThisFrame;

	public bool canUpgradeStation;

	public override MachineTypeEnum GetMachineEnumType()
	{
		return MachineTypeEnum.ProductionTerminal;
	}

	public override void Init()
	{
		base.Init();
		// Registered once here so that clicks on the mouse button reach OnClickUpgrade.
		mouseUpgradeButton.mouseLeftClickCallback += OnClickUpgrade;
	}

	public override void OnOpen()
	{
		base.OnOpen();
		// Seeding prevUpgrade with the current tier keeps the first refresh after opening from
		// treating a tier that was already reached as a new upgrade.
		prevUpgrade = _currentMachine.Get().myTierNum;
	}

	public override void SoftRefresh()
	{
		ref ProductionTerminalInstance terminal = ref _currentMachine.Get();
		int tier = terminal.myTierNum;
		upgradedThisFrame = tier != prevUpgrade;
		if (upgradedThisFrame)
			celebration.Play(tier, terminal.myDef.tierChanges[tier - 1].bonuses.unlockRewards);
		prevUpgrade = tier;

		// tierChanges[tier] holds the cost of the next tier. With three entries, tier 0 reads
		// index 0, and at tier 3 hasNextTier is false, so the list is empty.
		bool hasNextTier = terminal.myDef.tierChanges != null && tier < terminal.myDef.tierChanges.Count;
		ProductionTerminalDefinition.ResourceRequirementData[] required = hasNextTier ? terminal.myDef.tierChanges[tier].resourcesRequired : new ProductionTerminalDefinition.ResourceRequirementData[0];
		// Each requirement is compared with the local player's server inventory by resource id.
		// All on an empty array returns true, which is why hasNextTier must also hold.
		canUpgradeStation = hasNextTier && required.All(requirement => Player.instance.networkedPlayer.serverInventory.GetResourceAmount(requirement.resType.UniqueId) >= requirement.quantity);
		upgradeResourceList.text = string.Join("\n", required.Select(requirement => ResourceInfo.GetInfo(requirement.resType.UniqueId).GetDisplayName() + " x" + requirement.quantity));
		energyAvailable.text = terminal.energy.ToString("n0");
		// Required energy is shown as (tier + 1) squared, so tier 0 shows 1 and tier 2 shows 9.
		// The "n0" format adds group separators and no decimals.
		energyRequired.text = ((tier + 1) * (tier + 1)).ToString("n0");
		mouseUpgradeButton.Refresh(canUpgradeStation, tier);
	}

	public void OnClickUpgrade()
	{
		if (!canUpgradeStation)
			return;
		// unlockLevel is read from the machine at click time as the current tier plus one.
		NetworkLibrary.NetworkAction(new UpgradeProductionTerminalAction { info = new UpgradeProductionTerminalInfo { machineId = _currentMachine.instanceId, unlockLevel = _currentMachine.Get().myTierNum + 1 } });
	}
}
