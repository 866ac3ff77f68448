/*
 * Carries a multiplayer action type and a text payload between host and clients, and turns them
 * into effects on each side. ProcessOnClient switches on the type to change the local
 * MultiplayerGameState or, for a new game, to load the sent rules and rebuild the world. The host
 * reads the payload through TryGetNewGameID, which takes the next free game id and builds a server
 * state for it, and through TryGetEndGameResult, which accepts exactly one non-None result.
 * Local_CreateGameNetworkObject sends a StartNewGame action from an active client.
 */
using Mirror;
using UnityEngine;

[System.Serializable]
public class MultiplayerGameInfo : NetworkActionInfo
{
    public EMultiplayerActionType multiplayerActionType;
    public string data;

    /// <summary>
    /// The host sets this before an UpdateGameState send, and ProcessOnClient applies it as the new
    /// state.
    /// </summary>
    public MultiplayerGameState.EGameState updatedRuntimeState;

    public bool IsGameEndPlayerRequest => multiplayerActionType == EMultiplayerActionType.RequestEndGame;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        switch (multiplayerActionType)
        {
            case EMultiplayerActionType.StartNewGame:
                // Input actions are queued from a fixed margin ahead: at tick 200 with a minimum
                // of 10, they are queued from tick 210.
                NetworkingManager.Singleton.InputActionsQueuedFromTick = NetworkLibrary.CurrentTick + NetworkingManager.Singleton.MinimumTickActionsMayBeRunAt;
                // An empty payload only moves the queue tick, and the world is rebuilt only when
                // rules arrive.
                if (!string.IsNullOrEmpty(data))
                {
                    NetworkingManager.TryReceiveRuleSetFromServer(data);

                    // The seeds come from the rules just received, so these calls must run after
                    // TryReceiveRuleSetFromServer and before RandomizeClientWorld.
                    TerrainSeedManager.UpdateSeedForGameRules(RuleSystem.instance.ActiveRules);
                    TerrainSeedManager.UpdateClientProceduralWorldSeed();
                    TerrainSeedManager.RandomizeClientWorld();
                    World.RevealWorld(recipes: true);
                    NetworkLibrary.CurrentUIScreen = EUIScreen.Closed;
                }
                break;
            case EMultiplayerActionType.StartCountdown:
                MultiplayerGameState.instance.Client_StartCountdown();
                MultiplayerGameState.instance.SetState(MultiplayerGameState.EGameState.Countdown);
                break;
            case EMultiplayerActionType.StartRunningGame:
                MultiplayerGameState.instance.SetState(MultiplayerGameState.EGameState.Active);
                break;
            case EMultiplayerActionType.CancelGame:
                MultiplayerGameState.instance.Client_CancelGame();
                break;
            case EMultiplayerActionType.UpdateGameState:
                MultiplayerGameState.instance.SetState(updatedRuntimeState);
                // The end result is shown only when the payload also parses as a result; otherwise
                // only the state changes.
                if (updatedRuntimeState == MultiplayerGameState.EGameState.Ended && TryGetEndGameResult(out MultiplayerGameState.EGameResult result))
                    MultiplayerGameState.instance.Client_EndGame(MultiplayerGameState.instance.GetGameEndResult(result));
                break;
            default:
                break;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryGetNewGameID(uint playerNetId, out int gameId)
    {
        // The first field before SPLIT_V is the requested id; Convert.ToInt32 throws on a
        // non-numeric field.
        string[] arr = data.Split(NetworkingManager.SPLIT_V);
        gameId = System.Convert.ToInt32(arr[0]);
        if (gameId < 0)
        {
            return false;
        }

        // The loop walks upward until gameId + 1 is free: starting at 3 with games 4 and 5 stored,
        // it steps to 4 and 5 and then takes 6.
        for (int i = 0; i < int.MaxValue; ++i)
        {
            if (!NetworkingManager.Games.ContainsKey(gameId + 1))
            {
                gameId++;     // Part of Matchmaking ID

                // A player who already has a state carries its PlayerNetIds into the new one, and
                // the value returned is the new state's Key, not the counted id.
                if (NetworkingManager.PerPlayerGameState.ContainsKey(playerNetId))
                {
                    gameId = new MultiplayerGameState(MultiplayerGameState.GameStateType.Server, gameId, playerNetId, NetworkingManager.PerPlayerGameState[playerNetId].PlayerNetIds).Key;
                }
                else
                {
                    gameId = new MultiplayerGameState(MultiplayerGameState.GameStateType.Server, gameId, playerNetId).Key;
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

        string[] info_d = data.Split(NetworkingManager.SPLIT_V);
        // A payload that contains SPLIT_V splits into more than one field and fails here.
        if (info_d.Length != 1)
        {
            return false;
        }

        // Enum.TryParse accepts a member name or a numeric value; None is then treated as no
        // result.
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

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool Local_CreateGameNetworkObject(int gameId)
    {
        // Without an active client nothing is sent; true only means the action was handed to
        // NetworkAction.
        if (!NetworkClient.active)
        {
            return false;
        }

        NetworkLibrary.NetworkAction(new MultiplayerGameAction
        {
            GameActionId = (byte)EMultiplayerActionType.StartNewGame,
            GameActionData = gameId.ToString()
        });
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
