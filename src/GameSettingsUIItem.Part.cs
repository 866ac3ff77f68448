public partial class GameSettingsUIItem
{
    public void SelectOption(float value)
    {
        m_settingsSlider.SetWithoutNotify(value);
    }

    public void OnPlayerClick()
    {
        _menu.GetCustomModePreset().SetValue(SettingsItem, GetValue());
    }
}
