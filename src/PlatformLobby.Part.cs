/*
 * Exposes the Steam lobby as a nullable value, where an id of zero means that no lobby is set.
 */
using Steamworks;
using Steamworks.Data;

public partial class PlatformLobby
{
    public bool isFromSteam;

    public Friend friend;

    public Lobby? lobby
    {
        get => steamLobby.Id.Value != 0 ? steamLobby : (Lobby?)null;
        // Assigning null stores default, whose zero id makes the getter return null again.
        set => steamLobby = value ?? default;
    }
}
