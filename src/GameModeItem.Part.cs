/*
 * Part of GameModeItem that adds slider display options, a lookup by name through GameModeSetting,
 * and conversion of a raw float setting into a typed runtime value. The value type comes from the
 * control type and the increment step, and ToRuntimeValue stores the float in the field that
 * matches that type.
 */
using UnityEngine;

public partial class GameModeItem
{
        public bool MustBeCustomizable;
        public string ProgressionLockedByCode;
        public int Hotbar_Items_Total;
        public string SliderDisplayValueOverride;
        public float? SliderMinDisplay;
        public float? SliderMaxDisplay;
        public bool? SliderShowTickLabel;
        public bool? SkipLeftRightNavAmongOtherValuesThanMinMinMidMaxDefault;
        /// <summary>
        /// One show-value flag per slider end, both on by default.
        /// </summary>
        public bool[] SliderShowValueText = { true, true };
        public string SliderLabel_Min;
        public string SliderLabel_Max;
        public string SliderLabel_Neutral;

        public static GameModeItem FindItem(string itemName)
        {
                return GameModeSetting.instance.FindItem(itemName);
        }

        public EGameModeSettingValueType ValueType
        {
                get
                {
                        if (ControlType == EGameModeSettingControlType.Checkbox)
                                return EGameModeSettingValueType.Bool;

                        // Int only for a positive whole-number step: steps of 1 or 5 give Int,
                        // while 0.5 or 0 give Float.
                        return ValueIncrements > 0f && ValueIncrements % 1f == 0f ? EGameModeSettingValueType.Int : EGameModeSettingValueType.Float;
                }
        }

        public SettingsRuntimeValue ToRuntimeValue(float value)
        {
                var runtimeValue = new SettingsRuntimeValue { ValueType = ValueType };

                switch (runtimeValue.ValueType)
                {
                        // Any nonzero value counts as true, e.g. 0.01 gives true.
                        case EGameModeSettingValueType.Bool: runtimeValue.BoolValue = value != 0f; break;
                        // Mathf.RoundToInt rounds halves to the even number, e.g. 2.5 gives 2 and
                        // 3.5 gives 4.
                        case EGameModeSettingValueType.Int: runtimeValue.IntValue = Mathf.RoundToInt(value); break;
                        default: runtimeValue.FloatValue = value; break;
                }

                return runtimeValue;
        }
}
