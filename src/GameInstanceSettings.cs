/*
 * Plain data holding an array of runtime setting values, plus a lookup from an integer key to maps
 * of field names and setting types.
 */
using System.Collections.Generic;
using static SaveState;
using UnityEngine;

public struct GameInstanceSettings
{
	public SettingsRuntimeValue[] Values;
	public Dictionary<int, Dictionary<EGameModeFieldName, EGameModeSettingType>> machineSettingsLookup;
}
