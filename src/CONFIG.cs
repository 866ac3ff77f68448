/// <summary>
/// Fixed Nexus multiplayer limits, plus charge times that are read from the main Nexus definition
/// each time they are accessed.
/// </summary>
public static class CONFIG
{
	public const float NexusMultiplayerToleranceDistance = 1f;
	public const int MaxNexusPlayerTeams = 4;

	public static float NexusTeleportChargeTime => NexusDefinition.main.FastTravelInputHoldDuration;
	public static float NexusMultiplayerChargeTime => NexusDefinition.main.StartMatchInputHoldDuration;
}
