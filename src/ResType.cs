/// <summary>
/// Enum with three values: None, Plants and Gas.
/// </summary>
public enum ResType
{
	None,
	Plants,
	Gas
}
