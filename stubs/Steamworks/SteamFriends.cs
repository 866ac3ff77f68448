// Stand-in for Steamworks.SteamFriends: rich presence kept in memory; no other Steam users exist here, so the friend list is empty.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamFriends
    {
        static readonly Dictionary<string, string> richPresence = new Dictionary<string, string>();

        public static event Action<Data.Lobby, SteamId> OnGameLobbyJoinRequested;

        public static event Action<Friend, string> OnGameRichPresenceJoinRequested;

        public static IEnumerable<Friend> GetFriends() => Array.Empty<Friend>();

        public static bool SetRichPresence(string key, string value)
        {
            richPresence[key] = value;
            return true;
        }

        public static void OpenGameInviteOverlay(SteamId lobby)
        {
        }

        public static void OpenWebOverlay(string url)
        {
        }
    }
}
