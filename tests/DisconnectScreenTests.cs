/*
 * Checks the recovery path after the local client drops out of a running session: a disconnect
 * screen appears, counts down, reconnects to the saved server address, and then a main-menu button
 * leaves the game. The test also resets the static networking and scene flags it changed, so later
 * tests start clean.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DisconnectScreenTests
{
    [Fact]
    public void ADroppedClientBringsUpTheScreenThatCountsDownReconnectsToTheSavedAddressAndGoesBackToTheMainMenu()
    {
        Session.Start();
        NetworkManager manager = NetworkManager.singleton;
        ClientPrefs.GetActiveLibraryData().lastConnectedServerIP = "127.0.0.1";

        manager.StopClient();
        Player player = Player.instance;
        Engine.Frame(0.02f);
        DisconnectScreen screen = Object.FindObjectOfType<DisconnectScreen>();
        var countdown = new List<string>();
        bool shownWhileReconnecting = false;
        // Each frame advances 0.25 s, so 60 frames allow up to 15 s. The loop stops on the first
        // frame the client is active again.
        for (int frame = 0; frame < 60 && !NetworkClient.active; frame++)
        {
            Engine.Frame(0.25f);
            // Only changes of text are recorded, so the list holds each countdown message once, in
            // the order it was shown.
            if (countdown.Count == 0 || countdown[countdown.Count - 1] != screen.reconnectCountdown.text)
            {
                countdown.Add(screen.reconnectCountdown.text);
            }
            shownWhileReconnecting |= screen.showWhenReconnecting.activeSelf;
            // Grounded movement must be unavailable exactly while the client is inactive, and
            // available again once it reconnects.
            Assert.Equal(!NetworkClient.active, player.fpcontroller.isAvailableWhileGrounded == false);
        }

        Assert.Equal("Reconnecting your game in 10 seconds...", countdown[0]);
        // The last three recorded messages must be 2 s, then 1 s, then the status hint.
        Assert.Equal(new List<string>
        {
            "Reconnecting your game in 2 seconds...",
            "Reconnecting your game in 1 second...",
            "(check Discord for the latest status!)"
        }, countdown.GetRange(countdown.Count - 3, 3));
        Assert.True(shownWhileReconnecting);
        Assert.True(NetworkClient.active);
        Assert.True(NetworkClient.connection.isAuthenticated);
        Assert.Equal("127.0.0.1", manager.networkAddress);
        Assert.False(screen.isVisible);
        Assert.Equal(EUIScreen.Closed, NetworkLibrary.CurrentUIScreen);
        Assert.True(NetworkLibrary.NetworkIsUsable);

        // Both values are set to the opposite of what the button should leave, so the asserts
        // below show that the click changed them.
        AssetBundleManager.loadedSceneGroup = null;
        NetworkingManager.Singleton.IsConnecting = true;
        screen.mainMenuButton.onClick.Invoke();
        Assert.Equal("TITLE", AssetBundleManager.loadedSceneGroup);
        Assert.False(NetworkingManager.Singleton.IsConnecting);
        Assert.False(NetworkClient.active);
        Session.Run(0.4f);
        Assert.True(SceneManager.GetSceneByName(FlowManager.MAIN_MENU_SCENE_NAME).isLoaded);
        Assert.False(SceneManager.GetSceneByName(FlowManager.GAME_SCENE_NAME).isLoaded);

        // These are shared statics, so any left set would leak into other tests.
        NetworkLibrary.NetworkIsUsable = NetworkLibrary.ReconnectToggle = NetworkLibrary.IsMainGameLoaded = NetworkLibrary.NetworkWasConnected = false;
        EventsDispatcher.Instance = new EventsDispatcher();
        AssetBundleManager.loadedSceneGroup = null;
        ClientPrefs.GetActiveLibraryData().lastConnectedServerIP = "localhost";
    }
}
