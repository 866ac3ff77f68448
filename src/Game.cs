public static class Game
{
	public static bool isLocalMultiplayer;

	public static PlayerSetProps main_player = new PlayerSetProps();
}
