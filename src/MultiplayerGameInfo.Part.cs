using Mirror;

public partial class MultiplayerGameInfo
{
    public static bool Local_CreateGameNetworkObject(int gameId)
    {
        if (!NetworkClient.active || MultiplayerGameState.instance == null)
            return false;
        MultiplayerGameState.instance.SendNetworkAction(EMultiplayerActionType.StartNewGame, gameId.ToString());
        return true;
    }
}
