/*
 * Declares a static event that passes a Steam ID and a team name string to its subscribers.
 */
using System;
using Steamworks;

public static class Team
{
	public static event Action<SteamId, string> OnTeamNameChanged;
}
