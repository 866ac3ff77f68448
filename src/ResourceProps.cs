/// <summary>
/// Property key for energy charge, usable with ResourceInfo.TryGetPropertyParsed.
/// </summary>
public static class ResourceProps
{
	public const string ENERGY_CHARGE = "ENERGY_CHARGE";
}
