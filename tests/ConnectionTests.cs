using Mirror;
using UnityEngine;
using Xunit;

public class ConnectionTests
{
    [Fact]
    public void AuthenticatorAcceptsTheHostsOwnClient()
    {
        var go = new GameObject("Network Manager");
        var manager = go.AddComponent<TechNetworkManager>();
        go.AddComponent<FakeNetworkAuthenticator>();

        manager.StartHost();
        Assert.True(NetworkServer.active);
        Assert.True(NetworkClient.active);
        Assert.True(NetworkClient.connection.isAuthenticated);
        Assert.True(NetworkClient.connection.isReady);

        manager.StopHost();
        Assert.False(NetworkServer.active);
        Assert.False(NetworkClient.active);
        Object.DestroyImmediate(go);
    }
}
