/// <summary>
/// Reports single-player mode by forwarding FlowManager's static flag.
/// </summary>
public static class PersistentDataManager
{
	public static bool SessionIsSinglePlayer()
	{
		return FlowManager.isSinglePlayerGame;
	}
}
