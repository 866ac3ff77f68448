// Stand-in for Steamworks.SteamClient: one signed-in local user with a fixed stand-in name, valid once Init starts it; it queues the callbacks RunCallbacks delivers.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamClient
    {
        static readonly Queue<Action> callbacks = new Queue<Action>();

        public static bool IsValid { get; private set; }

        public static bool IsLoggedOn { get; private set; }

        public static SteamId SteamId { get; private set; }

        public static string Name { get; private set; }

        /// <summary>
        /// The app id and callback mode are ignored, and unlike Facepunch.Steamworks this never
        /// throws when Steam is not running.
        /// </summary>
        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            SteamId = new SteamId { Value = 76561197960265729UL };
            Name = "Player";
            IsValid = true;
            IsLoggedOn = true;
        }

        public static void Shutdown()
        {
            IsValid = false;
            IsLoggedOn = false;
            SteamId = default;
            Name = null;
            callbacks.Clear();
        }

        public static void RunCallbacks()
        {
            int count = callbacks.Count;
            for (int i = 0; i < count; i++)
            {
                callbacks.Dequeue()();
            }
        }

        internal static void Post(Action callback)
        {
            callbacks.Enqueue(callback);
        }
    }
}
