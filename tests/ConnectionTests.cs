/*
 * Starts a hosted game and checks that the server and the client both run, and that the host's own
 * client connection is authenticated and ready. It also checks that the spawned networked player
 * is the local player, the root of Player.instance and the player that Player.instance links back
 * to. After Session.End everything is expected to stop and the player object to be destroyed,
 * while wasHost stays set and isHost clears.
 */
using Mirror;
using UnityEngine;
using Xunit;

public class ConnectionTests
{
    [Fact]
    public void ANewGameHostsThroughItsLobbyTheAuthenticatorAcceptsTheHostsClientAndTheMenuStopsIt()
    {
        NetworkedPlayer player = Session.Start();
        Assert.True(NetworkServer.active && NetworkClient.active);
        Assert.True(NetworkClient.connection.isAuthenticated && NetworkClient.connection.isReady);
        Assert.Same(player.netIdentity, NetworkClient.localPlayer);
        Assert.Same(player.transform, Player.instance.transform.root);
        Assert.Same(player, Player.instance.networkedPlayer);
        Assert.True(NetworkConnector.isHost && NetworkConnector.wasHost && !NetworkConnector.isClient);
        Assert.NotNull(NetworkConnector.instance.currentLobbyConnector.SteamLobby);

        Session.End();
        Assert.False(NetworkServer.active || NetworkClient.active);
        Assert.False(NetworkConnector.isHost);
        Assert.True(NetworkConnector.wasHost);
        Assert.False(player);
    }
}
