/*
 * Part of GameModePreset that keeps settings as a sparse list of overrides. A value equal to the
 * item's default is not stored, and reads fall back to the default. It also builds the main-screen
 * preset list and creates a Custom preset on the first level definition. It copies another
 * preset's map and overrides, and turns the overrides into save entries keyed by the setting's
 * enum name.
 */
using System.Collections.Generic;
using static SaveState;

public partial class GameModePreset
{
        public const string CUSTOM_PRESET_NAME = "Custom";

        public string[] PresetHints;

        public static List<GameModePreset> GetPresets()
        {
                var presets = GameModeSetting.instance.Presets.FindAll(preset => preset.ShowOnMainScreen);
                // A null entry is always appended after the listed presets.
                presets.Add(null);
                return presets;
        }

        public static GameModePreset CreateCustomPreset()
        {
                return new GameModePreset { name = CUSTOM_PRESET_NAME, DisplayName = CUSTOM_PRESET_NAME, PresetHints = new[] { string.Empty }, Map = LevelDefinition.GetAllLevelDefinitions()[0], Settings = new List<PresetOverride>() };
        }

        public bool TryGetValue(EGameModeSettingType setting, out float value)
        {
                // The first match wins; with no entry, value is 0 and the method returns false.
                int index = Settings.FindIndex(entry => entry.Setting == setting);
                value = index >= 0 ? Settings[index].Value : 0f;
                return index >= 0;
        }

        public float GetValue(GameModeItem item)
        {
                return TryGetValue(item.Setting, out float value) ? value : item.DefaultValue;
        }

        public void SetValue(GameModeItem item, float value)
        {
                // Removing first keeps at most one entry per setting; with a default of 1, setting
                // 2 stores an override and setting 1 again removes it.
                Settings.RemoveAll(entry => entry.Setting == item.Setting);

                if (value != item.DefaultValue)
                        Settings.Add(new PresetOverride { Setting = item.Setting, Value = value });
        }

        public void CopyFrom(GameModePreset preset)
        {
                // Copying from itself returns at once.
                if (preset == this)
                        return;

                Map = preset.Map;
                // A new list, so adding or removing overrides on one preset leaves the other's
                // list unchanged.
                Settings = new List<PresetOverride>(preset.Settings);
        }

        public List<GameModeSettingSaveInfo> ConvertToGameSettingsSaveInfo()
        {
                var settingsOverride = new List<GameModeSettingSaveInfo>();
                ConvertToGameSettingsSaveInfo(settingsOverride);
                return settingsOverride;
        }

        public void ConvertToGameSettingsSaveInfo(List<GameModeSettingSaveInfo> settingsOverride)
        {
                // Appends to the given list without clearing it.
                foreach (var entry in Settings)
                        settingsOverride.Add(new GameModeSettingSaveInfo { definitionName = entry.Setting.ToString(), value = entry.Value });
        }
}
