using System;
using Mirror;

public partial class MultiplayerGameState
{
	public bool ClientAsteroidsSpawned;

	public void SetDirty()
	{
		if (NetworkServer.active)
		{
			NetworkServer.SendToAll(GetRuntimeStateToSendOverNetwork());
		}
	}

	public bool TryFindPlayer(uint nexusInstanceId, out PlayerState playerState)
	{
		int index = Array.FindIndex(_gameRuntimeState.Players, ps => ps.NexusInstanceId == nexusInstanceId);
		playerState = index >= 0 ? _gameRuntimeState.Players[index] : default;
		return index >= 0;
	}
}
