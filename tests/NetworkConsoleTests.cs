/*
 * Drives the multiplayer console commands and reads their replies from the terminal log. The
 * player-count command is checked at its bounds, then after a game ends, where it schedules a host
 * restart. The test also lists players and disconnects the remote client.
 */
using System.Linq;
using CommandTerminal;
using Mirror;
using MirrorNetworking;
using UnityEngine;
using Xunit;

public class NetworkConsoleTests
{
    /// <summary>
    /// Returns the newest terminal log message, so each check must run straight after the command
    /// it verifies.
    /// </summary>
    static string LastLog() => Terminal.Buffer.Logs[Terminal.Buffer.Logs.Count - 1].message;

    [Fact]
    public void LobbyPlayerCountAcceptsOneToFourAndRestartsTheHostThenDisconnectEndsTheGame()
    {
        NetworkedPlayer host = Session.Start();
        var manager = NetworkManager.singleton;
        var lobby = manager.GetComponent<DiscordLobbyManager>();
        Terminal.Shell.RunCommand("lobby_player_count 5");
        Assert.Equal("Lobby Player Count: Cannot exceed 4 players with vanilla", LastLog());
        Terminal.Shell.RunCommand("lobby_player_count 0");
        Assert.Equal("Lobby Player Count: Cannot be under 1 player", LastLog());
        // Both out-of-range values are rejected, and the count stays at 4.
        Assert.Equal(4, lobby._maxPlayerCount);

        Terminal.Shell.RunCommand("mp_start 0");
        Session.Run(0.04f);
        Terminal.Shell.RunCommand("mp_end");
        Terminal.Shell.RunCommand("lobby_player_count 2");
        Assert.Equal(2, lobby._maxPlayerCount);
        // Setting the count after a game has ended flags the host to start again on its next stop.
        Assert.True(manager._startHostNextStop);
        Assert.DoesNotContain("Exception", NetworkTests.Captured(() => Session.Run(0.04f)));
        Assert.False(manager._startHostNextStop);
        // The original host player object no longer exists, because a destroyed Unity object
        // converts to false.
        Assert.False(host);
        Assert.True(NetworkServer.active && NetworkClient.active && NetworkClient.connection.isAuthenticated);
        Assert.Same(NetworkLibrary.LocalPlayer, Player.instance.networkedPlayer);
        // The limit is put back to 4 for later tests.
        lobby._maxPlayerCount = 4;

        NetworkedPlayer remote = Session.Join("Remote", out NetworkConnectionToClient connection);
        int logs = Terminal.Buffer.Logs.Count;
        Terminal.Shell.RunCommand("mp_showplayers");
        // The output is sorted because the test does not rely on the order in which the players
        // are listed.
        Assert.Equal(new[] { $"> Name: {Steamworks.SteamClient.Name}, Colour: P{NetworkLibrary.LocalPlayer.netId}, Team: Loot", $"> Name: Remote, Colour: P{remote.netId}, Team: Loot" },
            Terminal.Buffer.Logs.Skip(logs).Select(log => log.message).OrderBy(message => message));
        Terminal.Shell.RunCommand("mp_disconnect");
        Assert.Equal("Disconnected the client players", LastLog());
        // The remote connection is no longer ready and has no player identity, while the local
        // client stays active.
        Assert.False(connection.isReady);
        Assert.Null(connection.identity);
        Assert.True(NetworkClient.active);
        MultiplayerTests.EndGames();
    }
}
