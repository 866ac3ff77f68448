/*
 * Checks a multiplayer game action on the host and applies it to the game tables in
 * NetworkingManager. While a game is running, only an end-game request can pass; the host then
 * ends the game itself and sends the new state to every connection. Otherwise the payload is read
 * as a game id through TryGetNewGameID, and the sender's PerPlayerGameState entry is replaced,
 * added or removed. The two properties write into the same info object that GetInfo returns.
 */
using Mirror;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultiplayerGameAction : NetworkAction
{
    public MultiplayerGameInfo info;

    public byte GameActionId
    {
        get => (byte)info.multiplayerActionType;
        // ??= creates info on the first set, so an object initializer can set either property
        // first; the getters still throw NullReferenceException while info is null.
        set => (info ??= new MultiplayerGameInfo()).multiplayerActionType = (EMultiplayerActionType)value;
    }

    public string GameActionData
    {
        get => info.data;
        set => (info ??= new MultiplayerGameInfo()).data = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(Mirror.NetworkConnectionToClient sender)
    {
        // While a game runs, every action type except RequestEndGame returns false.
        if (NetworkingManager.GameIsRunning)
        {
            bool isEndGamePlayerRequest = info.IsGameEndPlayerRequest;
            if (isEndGamePlayerRequest)
            {
                // Can't end the game within 10 seconds of it starting
                if (Mathf.Abs(Time.realtimeSinceStartup - NetworkingManager.GameLaunchInitializedRealTime) < 10)
                {
                    return false;
                }

                // Only players can request game ending, and only for their own game
                if (NetworkingManager.PerPlayerGameState.TryGetValue(sender.identity.netId, out MultiplayerGameState playerGameState) == false ||
                    playerGameState != MultiplayerGameState.instance)
                {
                    return false;
                }

                // Defensive check to ensure clients can't send this right after game end to restart their game
                if (MultiplayerGameState.instance.CurrentState != MultiplayerGameState.EGameState.Active)
                {
                    return false;
                }

                if (info.TryGetEndGameResult(out MultiplayerGameState.EGameResult clientEndGameRequestResult))
                {
                    // A sender whose tie-breaker score is below the current TieBreakWinner's score
                    // is rejected, so only a player level with or ahead of the leader can end the
                    // game.
                    if (MultiplayerGameState.instance.CalculateTieBreakerScore(sender.identity.netId) < MultiplayerGameState.instance.CalculateTieBreakerScore(MultiplayerGameState.instance.TieBreakWinner))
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
                MultiplayerGameState.instance.SetState(MultiplayerGameState.EGameState.Ended);
                NetworkingManager.GameLaunchInitializedRealTime = -1;
                info.updatedRuntimeState = MultiplayerGameState.EGameState.Ended;
                // Forwarding is off because the loop below sends the info itself, re-tagged as
                // UpdateGameState instead of RequestEndGame.
                ForwardToClients = false;
                // Each connection gets the info serialized at the current tick, so clients run the
                // UpdateGameState branch of ProcessOnClient with updatedRuntimeState Ended.
                for (int i = 0; i < NetworkServer.connections.Count; ++i)
                {
                    NetworkConnection conn = NetworkServer.connections.ElementAt(i).Value;
                    info.multiplayerActionType = EMultiplayerActionType.UpdateGameState;
                    info.SerializeForClient(NetworkLibrary.CurrentTick);
                    NetworkLibrary.Host_SendInfoTo(conn, info);
                }

                NetworkingManager.Singleton._gameState = null;
                return true;
            }

            // Cannot join games that have already started
            return false;
        }

        if (NetworkClient.active)
        {
            // A sender already in the current game's creation cache is accepted unchanged, so a
            // repeated start request does not build a second state.
            if (MultiplayerGameState.instance != null && MultiplayerGameState.instance.CreationClientCache.ContainsKey(sender.identity.netId))
            {
                return true;
            }

            // On success gameId holds the Key of a newly built server state; a negative requested
            // id fails and is handled as leaving.
            if (info.TryGetNewGameID(sender.identity.netId, out int gameId))
            {
                // The old entry is dropped only when no game is stored under gameId + 1, which
                // lets TryAdd insert the new state; otherwise TryAdd fails and the player stays as
                // it was.
                if (NetworkingManager.PerPlayerGameState.ContainsKey(sender.identity.netId) && !NetworkingManager.Games.ContainsKey(gameId + 1))
                {
                    NetworkingManager.PerPlayerGameState.Remove(sender.identity.netId);
                }

                if (NetworkingManager.PerPlayerGameState.TryAdd(sender.identity.netId, NetworkingManager.GetGameStateInstance(gameId, sender.identity.netId)))
                {
                    NetworkedPlayer player = sender.identity.GetComponent<NetworkedPlayer>();
                    (player.inGame, player.currentGameId) = (true, NetworkingManager.PerPlayerGameState[sender.identity.netId]._activeGameId);
                    if (NetworkingManager.Games.ContainsKey(gameId))
                    {
                        // This fills the cache that is checked at the top of this branch.
                        NetworkingManager.Games[gameId].CreationClientCache.Add(sender.identity.netId, NetworkingManager.PerPlayerGameState[sender.identity.netId]);
                    }
                }
            }
            else
            {
                if (NetworkingManager.PerPlayerGameState.ContainsKey(sender.identity.netId))
                {
                    NetworkingManager.PerPlayerGameState.Remove(sender.identity.netId);
                }
            }
                
            return true;
        }

        // Without an active client, the new state overwrites any entry the sender had.
        if (info.TryGetNewGameID(sender.identity.netId, out int newGameId))
        {
            // Overrides server's inner shared state
            NetworkingManager.PerPlayerGameState[sender.identity.netId] = NetworkingManager.GetGameStateInstance(newGameId, sender.identity.netId);
        }

        return true;
    }
}
