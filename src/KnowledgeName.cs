/// <summary>
/// Wraps the InUIType enum, whose only value is Craft.
/// </summary>
public class KnowledgeName
{
	public enum InUIType
	{
		Craft
	}
}
