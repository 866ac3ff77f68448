/*
 * Singleton holding the current nexus id list. OnHostUpdate refreshes it from the RuntimeData of
 * the active logic, or the runtime logic when none is active, and marks it as coming from the
 * host. Null input is stored as an empty array.
 */
using System;

public class MultiplayerNexusInstances
{
	public static MultiplayerNexusInstances Instance = new MultiplayerNexusInstances();

	public uint[] nexusInstanceIds = Array.Empty<uint>();
	public bool fromHost;

	public void SyncUp(uint[] instanceIds, bool isFromHost)
	{
		nexusInstanceIds = instanceIds ?? Array.Empty<uint>();
		fromHost = isFromHost;
	}

	public void OnHostUpdate()
	{
		MultiplayerGameLogic logic = MultiplayerGameState.ActiveLogic ?? MultiplayerGameState.RuntimeLogic;
		if (logic != null)
			SyncUp(logic.RuntimeData, true);
	}
}
