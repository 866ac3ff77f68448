/*
 * Records for each owner net id whether that player joined as a spectator.
 */
using System.Collections.Generic;

public class PlayerHoverSystem
{
	public static PlayerHoverSystem main = new PlayerHoverSystem();

	public readonly Dictionary<uint, bool> joinedPlayers = new Dictionary<uint, bool>();

	public void JoinGame(NexusDefinition.TargetPlayer player, bool asSpectator)
	{
		// A later join by the same id overwrites the earlier flag.
		joinedPlayers[player.ownerNetId] = asSpectator;
	}
}
