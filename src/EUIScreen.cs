/// <summary>
/// UI screen identifiers; Closed is the default zero value.
/// </summary>
public enum EUIScreen
{
	Closed,
	Disconnect
}
