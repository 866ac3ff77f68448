/// <summary>
/// Holds a single constant, the "Game:" prefix string.
/// </summary>
public static class GameAnalyticSettings
{
	public const string GamePrefix = "Game:";
}
