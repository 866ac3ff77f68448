// Stand-in for the small Steamworks services the game calls: sockets events, relay access, device query, game-server values and API start (one signed-in local user, so it always starts).
using System;
using System.Collections.Generic;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamNetworkingSockets
    {
        public static event Action<Connection, ConnectionInfo> OnConnectionStatusChanged;
    }

    public static class SteamNetworkingUtils
    {
        public static void InitRelayNetworkAccess()
        {
        }
    }

    public static class SteamUtils
    {
        public static bool IsSteamRunningOnSteamDeck() => SteamClient.IsValid && Environment.GetEnvironmentVariable("SteamDeck") == "1";
    }

    public static class SteamGameServer
    {
        static readonly Dictionary<string, string> keyValues = new Dictionary<string, string>();

        public static void SetKeyValue(string key, string value)
        {
            keyValues[key] = value;
        }

        public static void SetDedicatedServer(bool dedicated)
        {
        }
    }

    public static class SteamAPI
    {
        public static bool InitSafe() => true;
    }
}
