/*
 * Setting value kinds: Bool (0), Int (1) and Float (2).
 */
using UnityEngine;


public enum EGameModeSettingValueType : int
{
    Bool = 0,
    Int = 1,
    Float = 2
}
