using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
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
            while (!lines.IsCompleted)
            {
                while (lines.TryTake(out string line))
                {
                    if (line.Trim() == "quit")
                    {
                        return;
                    }
                    CommandTerminal.Terminal.Shell.RunCommand(line);
                }
                double now = clock.Elapsed.TotalSeconds;
                Engine.Frame((float)(now - last));
                last = now;
                Thread.Sleep(16);
            }
        }
    }
}
