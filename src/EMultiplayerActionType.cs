/// <summary>
/// Multiplayer action codes from None (0) to RequestEndGame (7).
/// </summary>
public enum EMultiplayerActionType : int
{
    None = 0,
    StartNewGame = 1,
    StartCountdown = 2,
    StartRunningGame = 3,
    EndGame = 4,
    CancelGame = 5,
    UpdateGameState = 6,
    RequestEndGame = 7
}
