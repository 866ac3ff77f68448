/// <summary>
/// Static holder for one save flag that records whether the Paladin was met.
/// </summary>
public static class TechData
{
	public static class SaveData
	{
		public static bool didMeetPaladin;
	}
}
