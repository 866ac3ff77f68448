// Stand-in for Steamworks.SteamMatchmaking: the lobbies of this process, kept in memory, and the lobby events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamMatchmaking
    {
        internal sealed class LobbyState
        {
            public SteamId owner;
            public int maxMembers;
            public bool isPublic;
            public bool joinable = true;
            public readonly List<Friend> members = new List<Friend>();
            public readonly Dictionary<string, string> data = new Dictionary<string, string>();
            public readonly HashSet<SteamId> invited = new HashSet<SteamId>();
        }

        static readonly Dictionary<SteamId, LobbyState> lobbies = new Dictionary<SteamId, LobbyState>();
        static ulong lastLobbyId = 0x0186000000000000UL;

        public static event Action<Result, Lobby> OnLobbyCreated;

        public static event Action<Lobby> OnLobbyEntered;

        public static event Action<Lobby, Friend> OnLobbyMemberJoined;

        public static event Action<Lobby> OnLobbyDataChanged;

        public static LobbyQuery LobbyList => new LobbyQuery();

        public static Task<Lobby?> CreateLobbyAsync(int maxMembers = 100)
        {
            if (!SteamClient.IsValid)
            {
                return Task.FromResult<Lobby?>(null);
            }
            var id = new SteamId { Value = ++lastLobbyId };
            var state = new LobbyState { owner = SteamClient.SteamId, maxMembers = maxMembers };
            state.members.Add(Friend.Me);
            lobbies[id] = state;
            var lobby = new Lobby(id);
            SteamClient.Post(() => OnLobbyCreated?.Invoke(Result.OK, lobby));
            SteamClient.Post(() => LobbyEntered(lobby));
            // The task is already complete when returned, while with Steam the lobby comes back
            // after a server round trip; the created and entered events still wait for
            // RunCallbacks.
            return Task.FromResult<Lobby?>(lobby);
        }

        internal static LobbyState Find(SteamId id) => lobbies.TryGetValue(id, out LobbyState state) ? state : null;

        internal static void Remove(SteamId id) => lobbies.Remove(id);

        internal static IEnumerable<Lobby> Listed => lobbies.Where(l => l.Value.isPublic && l.Value.joinable).Select(l => new Lobby(l.Key)).ToArray();

        internal static void LobbyEntered(Lobby lobby) => OnLobbyEntered?.Invoke(lobby);

        internal static void LobbyMemberJoined(Lobby lobby, Friend friend) => OnLobbyMemberJoined?.Invoke(lobby, friend);

        internal static void LobbyDataChanged(Lobby lobby) => OnLobbyDataChanged?.Invoke(lobby);
    }
}
