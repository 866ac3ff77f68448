using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Payload for a Nexus team request; the machine, action kind, team and display name travel
/// together in one message.
/// </summary>
[Serializable]
public class SetNexusTeamInfo : NetworkActionInfo
{
	public uint machineID;

	public ENexusActionType nexusActionType;

	public EMultiplayerTeam team;

	public string displayName;

	public bool isGameStart;

	public bool isUsedForGames;
}
