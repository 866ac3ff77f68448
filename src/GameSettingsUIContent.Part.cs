public partial class GameSettingsUIContent
{
    public string Category;
}
