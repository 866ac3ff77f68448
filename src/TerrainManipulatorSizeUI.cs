using Rewired;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TerrainManipulatorSizeUI : UIMenu
{
	[SerializeField] Image selectedImg;
	[SerializeField] TextMeshProUGUI selectedName;
	[SerializeField] RectTransform buttonParent;
	[SerializeField] RadialMenuButtonUI radialButtonPrefab;

	public List<TerrainManipulatorMode.DimensionOption> validOptions = new List<TerrainManipulatorMode.DimensionOption>();
	public List<RadialMenuButtonUI> radialButtons = new List<RadialMenuButtonUI>();

	/// <summary>
	/// Stick deflection must exceed this magnitude before the radial menu picks an option.
	/// </summary>
	public float joystickThreshold = 0.5f;
	/// <summary>
	/// Minus one means no option is selected; any other value indexes validOptions and
	/// radialButtons alike.
	/// </summary>
	public int selectedIndex = -1;
}
