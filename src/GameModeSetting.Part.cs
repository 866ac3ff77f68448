/*
 * Part of GameModeSetting, a "Game Mode Settings" resource loaded lazily, that resolves each
 * setting's value and pushes some values into static machine and resource fields. A value comes
 * from the save state's entry for the item if there is one, else from the preset matching
 * FlowManager's current preset ID, else from the item's default. CreateInstanceSettings builds an
 * array of typed values indexed by setting, plus a lookup from machine ID to field name to
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SaveState;

public partial class GameModeSetting
{
	public static GameModeSetting _instance;

	public static GameModeSetting instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Resources.Load<GameModeSetting>("Game Mode Settings");
				_instance?.LinkReferences();
			}
			return _instance;
		}
	}

	public static void ApplyModeToMachines()
	{
		foreach (GameModeItem item in instance.Settings)
		{
			if (item.DefaultValueFieldName == EGameModeFieldName.Smelter_SpeedMultiplier)
				BlastSmelterInstance.smelterSpeedMultiplier = instance.GetValue(item);
		}
	}

	public static void ApplyModeToResources()
	{
		// The ushort cast drops the fraction, e.g. 2.7 becomes 2.
		GameData.orePerVoxel = (ushort)instance.GetValue(instance.FindItem(nameof(EGameModeSettingType.World_OrePerVoxel)));
		// Any nonzero value turns infinite ore on.
		GameData.infiniteOre = instance.GetValue(instance.FindItem(nameof(EGameModeSettingType.World_InfiniteOre))) != 0f;
	}

	public GameModeItem FindItem(string itemName)
	{
		// Matches on asset name and returns null when no item has that name.
		return Settings.Find(item => item.name == itemName);
	}

	public float GetValue(GameModeItem item)
	{
		var saved = SaveState.instance.gameModeSettings.Find(entry => entry.definitionName == item.name);
		var preset = Presets.Find(entry => entry.UniqueId == FlowManager.instance._presetId);

		// Save entries beat the preset, which beats the default: with saved 3, preset 2 and
		// default 1, the result is 3.
		return saved != null ? saved.value : preset != null ? preset.GetValue(item) : item.DefaultValue;
	}

	public GameInstanceSettings CreateInstanceSettings(GameModePreset preset, List<GameModeSettingSaveInfo> overrides)
	{
		// The array is sized to the largest enum value plus one, so each setting indexes it
		// directly even when values skip numbers; a maximum of 40 gives 41 slots.
		var instanceSettings = new GameInstanceSettings
		{
			Values = new SettingsRuntimeValue[Enum.GetValues(typeof(EGameModeSettingType)).Cast<int>().Max() + 1],
			machineSettingsLookup = new Dictionary<int, Dictionary<EGameModeFieldName, EGameModeSettingType>>()
		};

		foreach (var item in Settings)
		{
			float value = preset != null ? preset.GetValue(item) : item.DefaultValue;
			var saved = overrides?.Find(entry => entry.definitionName == item.name);

			// An explicit override replaces the preset or default value.
			if (saved != null)
				value = saved.value;

			instanceSettings.Values[(int)item.Setting] = item.ToRuntimeValue(value);

			// Only items tied to a machine with a named field enter the lookup; a later item with
			// the same machine and field replaces the earlier one.
			if (item.MachineInfo != null && item.DefaultValueFieldName != EGameModeFieldName.Empty)
			{
				if (!instanceSettings.machineSettingsLookup.TryGetValue(item.MachineInfo.UniqueId, out var fields))
					instanceSettings.machineSettingsLookup[item.MachineInfo.UniqueId] = fields = new Dictionary<EGameModeFieldName, EGameModeSettingType>();

				fields[item.DefaultValueFieldName] = item.Setting;
			}
		}

		return instanceSettings;
	}

	/// <summary>
	/// Points each preset's map at the entry in MapsToSelectFrom with the same name, which gives
	/// null when no name matches.
	/// </summary>
	private void LinkReferences()
	{
		foreach (var preset in Presets)
		{
			if (preset.Map != null)
				preset.Map = MapsToSelectFrom.Find(map => map.name == preset.Map.name);
		}
	}
}
