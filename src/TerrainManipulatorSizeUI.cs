/*
 * Radial menu for picking the terrain manipulator's size with the left stick. When it opens, it
 * gets the valid size options from the current mode, adds pooled buttons as needed, places them in
 * a circle, and preselects the option that matches the current dimensions. On each input call, a
 * stick push past the threshold becomes an angle. The option whose button pivot rotation is
 * closest to that angle is then shown and applied to the mode.
 */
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

	public float joystickThreshold = 0.5f;
	public int selectedIndex = -1;

	/// <summary>
	/// Looked up again on every access, searching inactive children too because of the true
	/// argument.
	/// </summary>
	public TerrainManipulatorMode mode => Player.instance.GetComponentInChildren<TerrainManipulator>(true).currentMode;

	public override void OnOpen()
	{
		base.OnOpen();
		validOptions = mode.GetValidSizeOptions();
		// Buttons are only ever added, so extra buttons left from an earlier, longer option list
		// stay in place and are not reset.
		while (radialButtons.Count < validOptions.Count)
			radialButtons.Add(Instantiate(radialButtonPrefab, buttonParent));
		for (int i = 0; i < validOptions.Count; i++)
		{
			radialButtons[i].Set(validOptions[i].namedSprite);
			radialButtons[i].SetPositionInCircle(i, validOptions.Count);
		}
		// Stays -1 if no option matches the mode's current dimensions.
		selectedIndex = validOptions.FindIndex(option => option.dimensions == mode.currentDimensions);
	}

	public override void ProcessInput()
	{
		Vector2 stick = ExtInputManager.instance.GetStickL();
		if (stick.magnitude <= joystickThreshold)
			return;
		// Atan2(x, y) measures from straight up, and negating it matches a counterclockwise z
		// rotation: stick (1, 0) gives Atan2 = 90, so the angle is -90.
		float angle = -Mathf.Atan2(stick.x, stick.y) * Mathf.Rad2Deg;
		int nearest = 0;
		// Starts at 1 because nearest already holds index 0, and on equal distances the lower
		// index wins.
		for (int i = 1; i < validOptions.Count; i++)
		{
			if (Mathf.Abs(Mathf.DeltaAngle(radialButtons[i].iconPivot.localEulerAngles.z, angle)) < Mathf.Abs(Mathf.DeltaAngle(radialButtons[nearest].iconPivot.localEulerAngles.z, angle)))
				nearest = i;
		}
		radialButtons.ForEach(button => button.Deselect());
		radialButtons[selectedIndex = nearest].Select();
		selectedName.text = radialButtons[nearest].resourceName.text;
		selectedImg.sprite = validOptions[nearest].namedSprite.sprite;
		mode.SetCurrentDimensions(validOptions[nearest].namedSprite.itemName);
	}
}
