/// <summary>
/// Struct carrying a single integer count, remaining.
/// </summary>
public struct RemainingSaveMessage
{
	public int remaining;
}
