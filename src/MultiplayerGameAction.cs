using Mirror;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultiplayerGameAction : NetworkAction
{
    public MultiplayerGameInfo info;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        if (ServerManager.GameIsRunning)
        {
            bool isEndGamePlayerRequest = info.IsGameEndPlayerRequest;
            if (isEndGamePlayerRequest)
            {
                // Can't end the game within 10 seconds of it starting
                if (Mathf.Abs(Time.realtimeSinceStartup - ServerManager.GameLaunchInitializedRealTime) < 10)
                {
                    return false;
                }

                // Only players can request game ending, and only for their own game
                if (ServerManager.PerPlayerGameState.TryGetValue(sender.identity.netId, out MultiplayerGameState playerGameState) == false ||
                    playerGameState != ServerManager.GameState)
                {
                    return false;
                }

                // Defensive check to ensure clients can't send this right after game end to restart their game
                if (ServerManager.GameState.RuntimeState != MultiplayerGameState.GameRuntimeState.Running)
                {
                    return false;
                }

                if (info.TryGetEndGameResult(out MultiplayerGameState.EGameResult clientEndGameRequestResult))
                {
                    if (ServerManager.GameState.CalculateTieBreakerScore(sender.identity.netId) < ServerManager.GameState.CalculateTieBreakerScore(ServerManager.GameState.TieBreakWinner))
                    {
                        // Client sent late 'game end request' - they already lost
                        return false;
                    }
                }
                else
                {
                    // It should always give a result
                    return false;
                }

                // End game request has been sanitized
                ServerManager.GameState.RuntimeState = MultiplayerGameState.GameRuntimeState.Ended;
                ServerManager.GameLaunchInitializedRealTime = -1;
                info.updatedRuntimeState = MultiplayerGameState.GameRuntimeState.Ended;
                for (int i = 0; i < ServerManager.CurrConn.Count; ++i)
                {
                    NetworkConnection conn = ServerManager.CurrConn.ElementAt(i).Value;
                    // Mended: the relay sent info.ToString(), which carries neither the Ended state nor the tick, as an end request that
                    // clients do not apply; the info itself now goes through the dispatcher as a runtime-state update.
                    info.multiplayerActionType = EMultiplayerActionType.UpdateGameState;
                    info.SerializeForClient(ServerManager.CurrentTick);
                    NetworkLibrary.Host_SendInfoTo(conn, info);
                }

                ServerManager.GameState = null;
                return true;
            }

            // Cannot join games that have already started
            return false;
        }

        if (NetworkClient.active)
        {
            if (ServerManager.GameState != null && ServerManager.GameState.CreationClientCache.ContainsKey(sender.identity.netId))
            {
                return true;
            }

            if (info.TryGetNewGameID(out int gameId))
            {
                if (ServerManager.PerPlayerGameState.ContainsKey(sender.identity.netId) && !ServerManager.Games.ContainsKey(gameId + 1))
                {
                    ServerManager.PerPlayerGameState.Remove(sender.identity.netId);
                }

                if (ServerManager.PerPlayerGameState.TryAdd(sender.identity.netId, ServerManager.GetGameStateInstance(gameId, sender.identity.netId)))
                {
                    if (ServerManager.Games.ContainsKey(gameId + 1))
                    {
                        ServerManager.Games[gameId + 1].CreationClientCache.Add(sender.identity.netId, ServerManager.PerPlayerGameState[sender.identity.netId]);
                    }
                }
            }
            else
            {
                if (ServerManager.PerPlayerGameState.ContainsKey(sender.identity.netId))
                {
                    ServerManager.PerPlayerGameState.Remove(sender.identity.netId);
                }
            }
                
            return true;
        }

        if (info.TryGetNewGameID(out int newGameId))
        {
            // Overrides server's inner shared state
            ServerManager.PerPlayerGameState[sender.identity.netId] = ServerManager.GetGameStateInstance(newGameId, sender.identity.netId);
        }

        return true;
    }
}
