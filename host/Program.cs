/*
 * Runs the game engine as a console-driven host. A background thread turns stdin lines into a
 * blocking queue. The main thread boots the engine and steps frames roughly every 16 ms. The first
 * line pending while at the main menu starts a new game. Once the game scene is loaded and the
 * client is connected, each pending line runs as a terminal command. Typing "quit" or closing
 * stdin ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Order matters: platform and startup methods run before scene builders are registered,
        /// and registration must precede loading scene 0.
        /// </summary>
        public static void Boot()
        {
            Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PlayerData");
            Platform.Init();
            Engine.RunStartupMethods(typeof(StartupScene).Assembly);
            Scenes.Register();
            SceneManager.LoadScene(0);
        }

        public static void Main()
        {
            var lines = new BlockingCollection<string>();
            // When stdin ends, CompleteAdding lets lines.IsCompleted become true, which ends the
            // main loop.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"[host] scene {scene.buildIndex} '{scene.name}' loaded");
            Boot();
            var clock = Stopwatch.StartNew();
            double last = 0;
            string pending = null;
            while (!lines.IsCompleted)
            {
                // Only one line is held at a time. A new line is taken only after the previous one
                // has been run as a command.
                if (pending == null && lines.TryTake(out pending) && pending.Trim() == "quit")
                {
                    return;
                }
                // At the main menu the line stays pending, and the new-game button is pressed
                // again on each frame until the menu is left.
                if (pending != null && FlowManager.instance != null && FlowManager.instance.currentScreen == FlowManager.ScreenType.MainMenu)
                {
                    MainMenuUI.instance.ChangeScreen(MainMenuUI.EScreen.New);
                    MainMenuUI.instance.newGameUI.m_startGameButton.onClick.Invoke();
                }
                else if (pending != null && SceneManager.GetSceneByName(FlowManager.GAME_SCENE_NAME).isLoaded && NetworkClient.isConnected)
                {
                    CommandTerminal.Terminal.Shell.RunCommand(pending);
                    pending = null;
                }
                double now = clock.Elapsed.TotalSeconds;
                // Delta time comes from the stopwatch, so the first frame's delta is the time
                // since the clock started.
                Engine.Frame((float)(now - last));
                last = now;
                Thread.Sleep(16);
            }
        }
    }
}
