/*
 * Declares the state of a UIMenu subclass: four button colours that vary by selected state and by
 * whether the row is selected, two text colours, row and button prefabs, a current row of Buttons
 * with a vertical cursor index, and fields prefixed old that are typed like terrain-manipulator
 * settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoleUI : UIMenu
{
	public Color unselectedColor;
	public Color selectedColor;
	public Color unselectedColorSelectedRow;
	public Color selectedColorSelectedRow;
	public Color selectedTextColor;
	public Color unselectedTextColor;
	public Dictionary<string, RectTransform> buttonContainers;
	public GameObject rowContainer;
	public GameObject rowPrefab;
	public GameObject buttonPrefab;
	public GameObject referenceButton;
	public TerrainManipulator.Mode oldManipulatorMode;
	public string oldBitSize;
	public bool oldTargetingMode;
	public bool oldCoolantMode;
	public List<Button> currentRow;
	public int cursorY;
	public bool justMoved;
	public delegate void ButtonCallback();
}
