/*
 * Wraps a Steam lobby, passing its member counts through and comparing lobbies by Steam lobby id.
 */
using Steamworks.Data;

public partial class PlatformLobby
{
    public Steamworks.Data.Lobby steamLobby;

    public bool Matches(PlatformLobby other)
    {
        // A null other never matches.
        return other != null && steamLobby.Id == other.steamLobby.Id;
    }

    public int MemberCount => steamLobby.MemberCount;

    public int MaxMembers => steamLobby.MaxMembers;

    public bool VersionMatches(string version, string saveFormat)
    {
        return false;
    }

    public void SetMaxMembersCount(int newPlayerCount)
    {
    }
}
