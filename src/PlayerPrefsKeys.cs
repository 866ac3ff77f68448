/// <summary>
/// Constant PlayerPrefs key names shared so readers and writers use identical strings.
/// </summary>
public static class PlayerPrefsKeys
{
	public const string VTBG_LODDITHERING = "VTBG_LODDithering";
	public const string TOGGLE_PLAYER_NAMES = "TogglePlayerNames";
}
