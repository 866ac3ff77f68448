/// <summary>
/// Tooltip texts for menu settings; the custom setting tooltip changes depending on whether the
/// player is already in custom mode.
/// </summary>
public static class MenuPreferences
{
    public const string Tooltip_UseSetupScreenSettings = "Uses the selected preset's value";
    public const string Tooltip_KeepDefaultValue = "Keeps the default value";
    public const string Tooltip_KeepCustomGameSettings = "Keeps your value";

    public static string GetTooltip_CustomGameSettings(bool isInCustomMode)
    {
        return isInCustomMode ? "Sets your own value" : "Sets your own value in a custom game";
    }
}
