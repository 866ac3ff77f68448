/*
 * Upgrade button for the production terminal. Refresh stores whether an upgrade is possible and
 * updates the label, background colour and status overlays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionTerminalUpgradeButton : MouseInteraction
{
	public const string UPGRADE_LOC_STRING = "Upgrade Terminal T{0} -> T{1}";
	public const string REPAIR_LOC_STRING = "Repair Terminal";

	[SerializeField]
	public CanvasGroup buttonGroup;

	[SerializeField]
	public CanvasGroup highlight;

	[Header("Button Background")]
	[SerializeField]
	public Image buttonBG;

	[Header("Status Indicators")]
	[SerializeField]
	public TMPro.TextMeshProUGUI buttonStatusText;

	[SerializeField]
	public CanvasGroup insufficientFundsCG;

	[SerializeField]
	public CanvasGroup upgradeAvailableCG;

	[Header("Colors")]
	[SerializeField]
	public Color validButtonColor;

	[SerializeField]
	public Color invalidButtonColor;

	public bool canUpgrade;

	public void Refresh(bool canUpgrade, int tier)
	{
		this.canUpgrade = canUpgrade;
		// Tier 0 shows the repair label, while tier 2 shows "Upgrade Terminal T2 -> T3".
		buttonStatusText.text = tier == 0 ? REPAIR_LOC_STRING : string.Format(UPGRADE_LOC_STRING, tier, tier + 1);
		buttonBG.color = canUpgrade ? validButtonColor : invalidButtonColor;
		// The two overlays switch opposite ways, so exactly one is visible.
		insufficientFundsCG.alpha = canUpgrade ? 0f : 1f;
		upgradeAvailableCG.alpha = canUpgrade ? 1f : 0f;
	}
}
