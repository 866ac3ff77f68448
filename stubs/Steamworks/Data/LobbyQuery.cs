// Stand-in for Steamworks.Data.LobbyQuery: a search over the public, joinable in-memory lobbies, filtered by lobby data.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Steamworks.Data
{
    public class LobbyQuery
    {
        readonly Dictionary<string, string> keyValues = new Dictionary<string, string>();

        public LobbyQuery FilterDistanceClose()
        {
            // No distance filter applies here, unlike Steam, which narrows results to nearby
            // regions.
            return this;
        }

        public LobbyQuery WithKeyValue(string key, string value)
        {
            keyValues[key] = value;
            return this;
        }

        public Task<Lobby[]> RequestAsync()
        {
            Lobby[] found = SteamMatchmaking.Listed.Where(l => keyValues.All(kv => l.GetData(kv.Key) == kv.Value)).ToArray();
            return Task.FromResult(found);
        }
    }
}
