/// <summary>
/// Four difficulty setting categories: general, world, player and machines.
/// </summary>
public enum GameDifficultyCategory
{
	General,
	World,
	Player,
	Machines
}
