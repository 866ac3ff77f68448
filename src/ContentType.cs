/// <summary>
/// Two content categories; Games comes first, so it is the default value.
/// </summary>
public enum ContentType
{
	Games,
	Friends
}
