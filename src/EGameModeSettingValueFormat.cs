using NaughtyAttributes;

using UnityEngine;

/// <summary>
/// Picks how a value is shown in settings; it does not change the stored number.
/// </summary>
public enum EGameModeSettingValueFormat : int
{
    None = 0,

    Number = 1, //For Ints and Floats

    /// <summary>
    /// A float shown as a percentage, e.g. 0.25 shows as 25%.
    /// </summary>
    Percent = 2, //For floats: 1.0f = 100%, 0.5f = 50%, etc

    Seconds = 3, //For Ints and FLoats

    [InspectorName("kW")] kW = 4, //For Ints and Floats
    [InspectorName("MJ")] MJ = 5, //For Ints and Floats
    [InspectorName("Nm")] Nm = 6, //For Ints and Floats

    Minutes = 7, //For Floats and Ints
}
