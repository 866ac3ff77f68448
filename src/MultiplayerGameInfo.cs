using UnityEngine;

[System.Serializable]
public partial class MultiplayerGameInfo : NetworkActionInfo
{
    public EMultiplayerActionType multiplayerActionType;
    public string data;

    public MultiplayerGameState.GameRuntimeState updatedRuntimeState;

    public bool IsGameEndPlayerRequest => multiplayerActionType == EMultiplayerActionType.RequestEndGame;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        switch (multiplayerActionType)
        {
            case EMultiplayerActionType.StartNewGame:
                GameManager.Multiplayer.InputActionsQueuedFromTick = ServerManager.CurrentTick + GameManager.Multiplayer.MinimumTickActionsMayBeRunAt;
                if (!string.IsNullOrEmpty(data))
                {
                    ServerManager.TryReceiveRuleSetFromServer(data);

                    TerrainSeedManager.UpdateSeedForGameRules(GameManager.RuleSystem.ActiveRules);
                    TerrainSeedManager.UpdateClientProceduralWorldSeed();
                    TerrainSeedManager.RandomizeClientWorld();
                    GameManager.MemTree.Machine.RevealWorld(recipes: true);
                    GameManager.UI.UpdateUIScreenState(Multiplayer.UI.UIScreenState.Hide);
                }
                break;
            case EMultiplayerActionType.UpdateGameState:
                ClientCache.UpdateRuntimeState(updatedRuntimeState);
                break;
            default:
                break;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryGetNewGameID(out int gameId)
    {
        string[] arr = data.Split(Networker.SPLIT_V);
        gameId = System.Convert.ToInt32(arr[0]);
        if (gameId < 0)
        {
            return false;
        }

        for (int i = 0; i < int.MaxValue; ++i)
        {
            if (!ServerManager.Games.ContainsKey(gameId + 1))
            {
                gameId++;     // Part of Matchmaking ID

                if (ServerManager.PerPlayerGameState.ContainsKey(NetworkClient.connection.identity.netId))
                {
                    gameId = new MultiplayerGameState(MultiplayerGameState.GameStateType.Server, gameId, NetworkClient.connection.identity.netId, ServerManager.PerPlayerGameState[NetworkClient.connection.identity.netId].PlayerNetIds).Key;
                }
                else
                {
                    gameId = new MultiplayerGameState(MultiplayerGameState.GameStateType.Server, gameId, NetworkClient.connection.identity.netId).Key;
                }

                return true;
            }
            else
            {
                gameId++;
            }
        }

        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryGetEndGameResult(out MultiplayerGameState.EGameResult gameResult)
    {
        gameResult = MultiplayerGameState.EGameResult.None;

        string[] info_d = data.Split(Networker.SPLIT_V);
        if (info_d.Length != 1)
        {
            return false;
        }

        if (!System.Enum.TryParse(info_d[0], out gameResult))
        {
            return false;
        }

        if (gameResult == MultiplayerGameState.EGameResult.None)
        {
            return false;
        }

        return true;
    }

    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"{base.ToString()} :: {multiplayerActionType} :: {data}";
    }
    #endregion
}
