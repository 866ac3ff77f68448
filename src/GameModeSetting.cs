/*
 * Top-level asset listing every setting definition, the presets built from them, and the maps
 * offered for selection.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem.Utilities;

[CreateAssetMenu(menuName = "Defines/Game Modes/Game Mode Settings")]
public partial class GameModeSetting : ScriptableObject
{
	public List<GameModeItem> Settings;

	public List<GameModePreset> Presets;
	
	[Header("Maps / Levels")]
	public List<LevelDefinition> MapsToSelectFrom;
}
