/*
 * Applies one nexus change on clients. The machine is looked up by id, and anything missing or not
 * a Nexus is ignored. nexusActionType then picks which single payload field is applied, so the
 * other fields go unused for that message.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class SetNexusTeamInfo : NetworkActionInfo
{
	public uint machineID;

	public ENexusActionType nexusActionType;

	public EMultiplayerTeam team;

	public string displayName;

	public bool isGameStart;

	public bool isUsedForGames;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineID);
		if (!machine.isValid || machine.machineType != MachineTypeEnum.Nexus)
		{
			return;
		}
		ref NexusInstance nexus = ref machine.Get<NexusInstance>();
		// Action types without a case here do nothing.
		switch (nexusActionType)
		{
			case ENexusActionType.SetTeam:
				nexus.SetTeam(team);
				break;
			case ENexusActionType.SetDisplayName:
				nexus.SetDisplayName(displayName);
				break;
			case ENexusActionType.SpawnPoints:
				nexus.SpawnPointsNow(isGameStart);
				break;
			case ENexusActionType.SetIsUsedForGames:
				nexus.SetIsUsedForGames(isUsedForGames);
				break;
		}
	}
}
