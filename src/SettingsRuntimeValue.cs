/*
 * Tagged value holding ValueType alongside separate bool, int and float slots.
 */
using System;
using static SaveState;

public struct SettingsRuntimeValue
{
        public EGameModeSettingValueType ValueType;
        public bool BoolValue;
        public int IntValue;
        public float FloatValue;
}
