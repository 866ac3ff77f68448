// Stand-in for Steamworks.SteamUserStats: the local user's stats and unlocked achievements, kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        internal static readonly HashSet<string> achieved = new HashSet<string>();

        public static int GetStatInt(string name) => stats.TryGetValue(name, out int value) ? value : 0;

        public static bool SetStat(string name, int value)
        {
            stats[name] = value;
            return true;
        }

        public static bool StoreStats() => SteamClient.IsValid;
    }
}
