/*
 * Drives the game's flow for tests by stepping Engine.Frame instead of waiting on real time. It
 * boots to the main menu, starts a hosted game through the new-game button, adds remote players
 * through server-side connections and quits back to the menu. Each wait polls its condition one
 * 0.02-second frame at a time, up to 2000 frames.
 */
using System;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Session
{
    public static FlowManager BootToMenu()
    {
        // A game still running is quit first, so the boot starts from the menu flow.
        if (FlowManager.instance != null && FlowManager.instance.currentScreen == FlowManager.ScreenType.Game)
        {
            End();
        }
        // Waits until the main menu scene is loaded, then steps one more frame.
        Host.Program.Boot();
        Until(() => SceneManager.GetSceneByName(FlowManager.MAIN_MENU_SCENE_NAME).isLoaded);
        Engine.Frame(0.02f);
        return FlowManager.instance;
    }

    public static NetworkedPlayer Start()
    {
        BootToMenu();
        // Presses the start button of the new-game screen and waits for the local player to exist.
        MainMenuUI.instance.ChangeScreen(MainMenuUI.EScreen.New);
        MainMenuUI.instance.newGameUI.m_startGameButton.onClick.Invoke();
        Until(() => NetworkLibrary.LocalPlayer != null);
        Engine.Frame(0.02f);
        return NetworkLibrary.LocalPlayer;
    }

    public static NetworkedPlayer Join(string name, out NetworkConnectionToClient connection)
    {
        // A fresh server-side connection is added as a player; the display name is set before the
        // frame that follows.
        connection = new NetworkConnectionToClient();
        NetworkManager.singleton.OnServerAddPlayer(connection);
        var remote = connection.identity.GetComponent<NetworkedPlayer>();
        remote.display.displayNameRaw = name;
        Engine.Frame(0.02f);
        return remote;
    }

    public static void End()
    {
        // Waits for both the end of the transition and the loaded main menu scene.
        FlowManager.QuitToMainMenu();
        Until(() => !FlowManager.isTransitioning && SceneManager.GetSceneByName(FlowManager.MAIN_MENU_SCENE_NAME).isLoaded);
        Engine.Frame(0.02f);
    }

    /// <summary>
    /// Steps frames of the given size until the elapsed time reaches the given seconds; because t
    /// accumulates in float, one second at 0.02 can run 50 or 51 frames.
    /// </summary>
    public static void Run(float seconds, float step = 0.02f)
    {
        for (float t = 0f; t < seconds; t += step)
        {
            Engine.Frame(step);
        }
    }

    /// <summary>
    /// Gives up after 2000 frames, about 40 simulated seconds, without failing, so callers go on
    /// even when the condition never became true.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int frame = 0; frame < 2000 && !done(); frame++)
        {
            Engine.Frame(0.02f);
        }
    }
}
