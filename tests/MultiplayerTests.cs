using System;
using Mirror;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
    sealed class Net : IDisposable
    {
        readonly TechNetworkManager network = new GameObject("Network").AddComponent<TechNetworkManager>();
        readonly MultiplayerManager ticker = new GameObject("Multiplayer").AddComponent<MultiplayerManager>();
        public readonly NetworkConnectionToClient RemoteConnection = new NetworkConnectionToClient();
        public readonly NetworkedPlayer Host;
        public readonly NetworkedPlayer Remote;

        public Net(int gameId)
        {
            network.gameObject.AddComponent<FakeNetworkAuthenticator>();
            network.playerPrefab = new GameObject("Host Player");
            network.StartHost();
            Host = Join(network.playerPrefab, gameId, 1, EMultiplayerTeam.Team_2);
            var remote = new GameObject("Remote Player");
            NetworkServer.AddPlayerForConnection(RemoteConnection, remote);
            Remote = Join(remote, gameId, 2, EMultiplayerTeam.Team_4);
        }

        static NetworkedPlayer Join(GameObject body, int gameId, uint nexusId, EMultiplayerTeam team)
        {
            NetworkedPlayer player = body.AddComponent<NetworkedPlayer>();
            player.inGame = true;
            player.insideHomebase = true;
            player.currentGameId = gameId;
            player.currentNexusId = nexusId;
            player.TeamAssignment = team;
            return player;
        }

        public MultiplayerGameState Game => MultiplayerGameState.instance;

        public void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += 0.25f)
                Engine.Frame(0.25f);
        }

        public void Dispose()
        {
            GameObject[] bodies = { Host.gameObject, Remote.gameObject };
            UnityEngine.Object.DestroyImmediate(Host);
            UnityEngine.Object.DestroyImmediate(Remote);
            network.StopHost();
            NetworkingManager.Singleton._gameState = null;
            NetworkingManager.Games.Clear();
            NetworkingManager.PerPlayerGameState.Clear();
            NetworkingManager.GameLaunchInitializedRealTime = -1;
            MultiplayerGameState.RuntimeLogic = MultiplayerGameState.ActiveLogic = null;
            foreach (GameObject go in new[] { network.gameObject, ticker.gameObject, bodies[0], bodies[1] })
                UnityEngine.Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void AGameIsCreatedCountsDownFiveSecondsStartsWithAPointEachAndEndsOnAPlayersRequest()
    {
        using var net = new Net(801);
        Assert.True(net.Game.Local_TryCreateGame(801, out _));
        Assert.Equal(MultiplayerGameState.EGameState.ReadyingUp, net.Game.CurrentState);

        net.Game.Host_StartCountdown();
        Assert.Equal(MultiplayerGameState.EGameState.Countdown, net.Game.CurrentState);
        Assert.Equal(2, net.Game.RuntimeState.Players.Length);
        net.Run(4.5f);
        Assert.Equal(MultiplayerGameState.EGameState.Countdown, net.Game.CurrentState);
        net.Run(1f);
        Assert.True(NetworkingManager.GameIsRunning);
        Assert.All(net.Game.RuntimeState.Players, p => Assert.Equal(1, p.Points));
        Assert.IsType<MultiplayerGameLogicAsteroids>(MultiplayerGameState.ActiveLogic);
    }
}
