/*
 * Static team assignments keyed by player net id, also copied onto the matching NetworkedPlayer
 * when one exists.
 */
using System.Collections.Generic;
using Mirror;

public static class MultiplayerPlayerList
{
    public static readonly Dictionary<uint, EMultiplayerTeam> teamsByNetId = new Dictionary<uint, EMultiplayerTeam>();
    public static readonly HashSet<uint> forcedNetIds = new HashSet<uint>();

    public static EMultiplayerTeam GetPreferredMultiplayerTeam { get; set; } = EMultiplayerTeam.RandomTeam;

    /// <summary>
    /// A forced assignment locks the player, so later unforced calls are ignored while forced ones
    /// still overwrite.
    /// </summary>
    public static void AddPlayerAsTeam(EMultiplayerTeam team, uint netId, bool force = false)
    {
        if (!force && forcedNetIds.Contains(netId))
            return;
        if (force)
            forcedNetIds.Add(netId);
        teamsByNetId[netId] = team;
        NetworkedPlayer player = NetworkLibrary.GetPlayer(netId);
        if (player != null)
            player._preferredMultiplayerTeam = team;
    }

    public static void PopulatePlayerDataFromArchipelago()
    {
        // Seeds every spawned player's preferred team through the unforced path, so locked players
        // keep their team.
        foreach (NetworkIdentity identity in NetworkServer.spawned.Values)
        {
            NetworkedPlayer player = identity.GetComponent<NetworkedPlayer>();
            if (player != null)
                AddPlayerAsTeam(player.preferredMultiplayerTeam, identity.netId);
        }
    }
}
