/// <summary>
/// Setting control kinds; NONE is -1, so a default value means Checkbox.
/// </summary>
public enum EGameModeSettingControlType : int
{
    NONE = -1,
    Checkbox = 0,
    Dropdown = 1,
    Slider = 2
}
