using System.Collections.Generic;
using Mirror;
using UnityEngine;
using Xunit;

public class DisconnectScreenTests
{
    [Fact]
    public void DisconnectScreenCountsDownReconnectsToTheSavedAddressAndGoesToTheMainMenu()
    {
        Session.Start();
        NetworkManager manager = NetworkManager.singleton;
        ClientPrefs.GetActiveLibraryData().lastConnectedServerIP = "127.0.0.1";

        manager.StopClient();
        Player player = Player.instance;
        var screen = new GameObject("Disconnect").AddComponent<DisconnectScreen>();
        screen.TimeoutSeconds = 3f;
        var countdown = new List<string>();
        bool shownWhileReconnecting = false;
        for (int frame = 0; frame < 20 && !NetworkClient.active; frame++)
        {
            Engine.Frame(0.25f);
            if (countdown.Count == 0 || countdown[countdown.Count - 1] != screen.reconnectCountdown.text)
            {
                countdown.Add(screen.reconnectCountdown.text);
            }
            shownWhileReconnecting |= screen.showWhenReconnecting.activeSelf;
            Assert.Equal(!NetworkClient.active, player.fpcontroller.isAvailableWhileGrounded == false);
        }

        Assert.Equal(new List<string>
        {
            "Reconnecting your game in 3 seconds...",
            "Reconnecting your game in 2 seconds...",
            "Reconnecting your game in 1 second...",
            "(check Discord for the latest status!)"
        }, countdown);
        Assert.True(shownWhileReconnecting);
        Assert.True(NetworkClient.active);
        Assert.True(NetworkClient.connection.isAuthenticated);
        Assert.Equal("127.0.0.1", manager.networkAddress);
        Assert.False(screen.isVisible);
        Assert.Equal(EUIScreen.Closed, NetworkLibrary.CurrentUIScreen);
        Assert.True(NetworkLibrary.NetworkIsUsable);

        AssetBundleManager.loadedSceneGroup = null;
        NetworkingManager.Singleton.IsConnecting = true;
        screen.mainMenuButton.onClick.Invoke();
        Assert.Equal("TITLE", AssetBundleManager.loadedSceneGroup);
        Assert.False(NetworkingManager.Singleton.IsConnecting);
        Assert.False(NetworkClient.active);

        Session.End();
        Object.DestroyImmediate(screen.gameObject);
        NetworkLibrary.NetworkIsUsable = NetworkLibrary.ReconnectToggle = NetworkLibrary.IsMainGameLoaded = NetworkLibrary.NetworkWasConnected = false;
        EventsDispatcher.Instance = new EventsDispatcher();
        AssetBundleManager.loadedSceneGroup = null;
        ClientPrefs.GetActiveLibraryData().lastConnectedServerIP = "localhost";
    }
}
