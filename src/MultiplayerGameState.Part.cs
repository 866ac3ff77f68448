using Mirror;

public partial class MultiplayerGameState
{
	public bool NetworkApplyHostAuthorityWorkaround(int index, float delay)
	{
		return NetworkServer.active;
	}
}
