/// <summary>
/// ToLocalized returns the given text unchanged, doing no lookup.
/// </summary>
public static class LocalizationExtensions
{
	public static string ToLocalized(this string text)
	{
		return text;
	}
}
