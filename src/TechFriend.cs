/*
 * Friend-list entry combining a friend's online state, trimmed name and optional lobby; the lobby
 * drives the player counts, compatibility checks and joining.
 */
using System;
using Steamworks.Data;

public class TechFriend : IComparable<TechFriend>
{
    public bool isOnline;
    public bool inGame;
    public PlatformLobby lobby;
    public PlatformUserId playerId;
    public string friendName;

    public bool IsLobby => lobby != null;

    public string FriendNameRaw => friendName.Trim();

    public string FriendNameRichText => FriendNameRaw;

    public bool InGame => isOnline && inGame;

    public bool IsOnline => isOnline;

    /// <summary>
    /// Inside the lobby branch IsLobby is always true, so one is added before capping at
    /// MaxMembers: MemberCount 3 with MaxMembers 4 gives 4, and 4 of 4 still gives 4.
    /// </summary>
    public int NumInGame => lobby != null && IsOnline ? Math.Max(Math.Min(lobby.MemberCount + (IsLobby ? 1 : 0), lobby.MaxMembers), 0) : 0;

    /// <summary>
    /// MaxMembers 4 gives 5; the result never exceeds 100 or drops below 0.
    /// </summary>
    public int MaxInGame => lobby != null && IsOnline ? Math.Max(Math.Min(lobby.MaxMembers + (IsLobby ? 1 : 0), 100), 0) : 0;

    public bool LobbyMatches(PlatformLobby other)
    {
        if (!IsLobby)
            return false;
        return lobby != null && lobby.Matches(other);
    }

    /// <summary>
    /// A friend with no lobby always counts as compatible.
    /// </summary>
    public bool LobbyCompatible()
    {
        if (lobby != null)
        {
            if (SaveState.SaveStateVersion < FlowManager.PublicBetaMinSaveVer)
                return false;
            if (FlowManager.PublicBetaModRequirement && !Platform.mgr.HasMultiplayerPermission())
                return false;
        }
        return true;
    }

    /// <summary>
    /// Needs the current lobby connector to be a SteamLobbyConnector, or the cast throws.
    /// </summary>
    public void JoinLobby()
    {
        ((SteamLobbyConnector)NetworkConnector.instance.currentLobbyConnector).JoinLobby(lobby);
    }

    public void InviteToJoin()
    {
    }

    /// <summary>
    /// Every pair of friends compares as equal.
    /// </summary>
    public int CompareTo(TechFriend other)
    {
        return 0;
    }
}
