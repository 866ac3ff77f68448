// Stand-in for Steamworks.Data.Lobby: a handle on an in-memory lobby with its members, owner, data and join rules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks.Data
{
    public struct Lobby
    {
        internal Lobby(SteamId id)
        {
            Id = id;
        }

        public SteamId Id { get; }

        SteamMatchmaking.LobbyState State => SteamMatchmaking.Find(Id);

        public int MemberCount => State?.members.Count ?? 0;

        public int MaxMembers => State?.maxMembers ?? 0;

        public Friend Owner
        {
            get
            {
                SteamMatchmaking.LobbyState state = State;
                return state == null ? default : state.members.FirstOrDefault(m => m.Id == state.owner);
            }
        }

        public IEnumerable<Friend> Members => State?.members.ToArray() ?? Array.Empty<Friend>();

        public IEnumerable<KeyValuePair<string, string>> Data => State?.data.ToArray() ?? Array.Empty<KeyValuePair<string, string>>();

        public string GetData(string key) => State != null && State.data.TryGetValue(key, out string value) ? value : "";

        public bool SetData(string key, string value)
        {
            if (!IsOwnedByMe)
            {
                return false;
            }
            State.data[key] = value;
            Lobby lobby = this;
            SteamClient.Post(() => SteamMatchmaking.LobbyDataChanged(lobby));
            return true;
        }

        public bool SetPublic() => SetVisibility(true);

        public bool SetPrivate() => SetVisibility(false);

        public bool SetJoinable(bool joinable)
        {
            if (!IsOwnedByMe)
            {
                return false;
            }
            State.joinable = joinable;
            return true;
        }

        /// <summary>
        /// Returns nothing here and quietly does nothing when full, closed or without a client,
        /// unlike Facepunch.Steamworks, which returns a task with the entry result.
        /// </summary>
        public void Join()
        {
            SteamMatchmaking.LobbyState state = State;
            if (state == null || !SteamClient.IsValid)
            {
                return;
            }
            Lobby lobby = this;
            if (state.members.Any(m => m.IsMe))
            {
                SteamClient.Post(() => SteamMatchmaking.LobbyEntered(lobby));
                return;
            }
            if (!state.joinable || state.members.Count >= state.maxMembers)
            {
                return;
            }
            Friend me = Friend.Me;
            state.members.Add(me);
            SteamClient.Post(() => SteamMatchmaking.LobbyEntered(lobby));
            SteamClient.Post(() => SteamMatchmaking.LobbyMemberJoined(lobby, me));
        }

        public void Leave()
        {
            SteamMatchmaking.LobbyState state = State;
            if (state == null || state.members.RemoveAll(m => m.IsMe) == 0)
            {
                return;
            }
            if (state.members.Count == 0)
            {
                SteamMatchmaking.Remove(Id);
            }
            else if (state.owner == SteamClient.SteamId)
            {
                state.owner = state.members[0].Id;
            }
        }

        public bool InviteFriend(SteamId steamid)
        {
            SteamMatchmaking.LobbyState state = State;
            // The invite is only recorded here, and nothing reaches the friend, unlike Steam,
            // which sends it.
            return state != null && state.members.Any(m => m.IsMe) && state.invited.Add(steamid);
        }

        bool IsOwnedByMe => State != null && SteamClient.IsValid && State.owner == SteamClient.SteamId;

        bool SetVisibility(bool isPublic)
        {
            if (!IsOwnedByMe)
            {
                return false;
            }
            State.isPublic = isPublic;
            return true;
        }
    }
}
