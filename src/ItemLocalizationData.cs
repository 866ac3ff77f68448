/// <summary>
/// Wraps a lookup key and resolves it to the matching resource's display name, falling back to the
/// key itself.
/// </summary>
public class ItemLocalizationData
{
	public string key;

	public static ItemLocalizationData GetNameFor(string key)
	{
		return new ItemLocalizationData { key = key };
	}

	public string GetLocalizedString()
	{
		ResourceInfo info = ResourceInfo.GetResourceInfoFromAnyMatcher(key);
		return info != null && !string.IsNullOrEmpty(info.displayName) ? info.displayName : key;
	}
}
