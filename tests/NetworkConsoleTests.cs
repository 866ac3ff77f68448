using CommandTerminal;
using Mirror;
using UnityEngine;
using Xunit;

public class NetworkConsoleTests
{
    static string LastLog() => Terminal.Buffer.Logs[Terminal.Buffer.Logs.Count - 1].message;

    [Fact]
    public void LobbyPlayerCountAcceptsOneToFourAndRestartsTheHostThenDisconnectEndsTheGame()
    {
        var net = new GameObject("Network");
        var manager = net.AddComponent<TechNetworkManager>();
        net.AddComponent<FakeNetworkAuthenticator>();
        manager.StartHost();

        Terminal.Shell.RunCommand("lobby_player_count 3");
        Assert.Equal("Lobby Player Count: Singleplayer game, no lobby present to change max player count from.", LastLog());

        var lobby = net.AddComponent<DiscordLobbyManager>();
        Terminal.Shell.RunCommand("lobby_player_count 5");
        Assert.Equal("Lobby Player Count: Cannot exceed 4 players with vanilla", LastLog());
        Terminal.Shell.RunCommand("lobby_player_count 0");
        Assert.Equal("Lobby Player Count: Cannot be under 1 player", LastLog());
        Assert.Equal(4, lobby._maxPlayerCount);

        Terminal.Shell.RunCommand("lobby_player_count 2");
        Assert.Equal(2, lobby._maxPlayerCount);
        Assert.True(manager._startHostNextStop);
        Engine.Frame(0.02f);
        Assert.False(manager._startHostNextStop);
        Assert.True(NetworkServer.active && NetworkClient.active && NetworkClient.connection.isAuthenticated);

        var remote = new NetworkConnectionToClient();
        var remotePlayer = new GameObject("Remote Player");
        Assert.True(NetworkServer.AddPlayerForConnection(remote, remotePlayer));
        Terminal.Shell.RunCommand("mp_disconnect");
        Assert.Equal("Disconnected the client players", LastLog());
        Assert.False(remote.isReady);
        Assert.Null(remote.identity);
        Assert.True(NetworkClient.active);

        manager.StopHost();
        Object.DestroyImmediate(remotePlayer);
        Object.DestroyImmediate(net);
    }
}
