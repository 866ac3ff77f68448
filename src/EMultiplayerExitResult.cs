/// <summary>
/// Exit outcomes: none, return home, or return home and end the game.
/// </summary>
public enum EMultiplayerExitResult
{
	None,
	HomeNow,
	HomeNowAndEndGame
}
