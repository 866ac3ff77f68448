/*
 * Singleton with a language setting, defaulting to en. GetTranslation with no key returns that
 * setting. With a key, it returns the localized name from ItemLocalizationData.
 */
using System.Collections.Generic;

public class LocalizationManager
{
	public static readonly LocalizationManager Instance = new LocalizationManager();

	public string LanguageSetting = "en";
	public List<string> AvailbaleLanguageLocalizations = new List<string>();

	public string GetTranslation(string key = null)
	{
		return key == null ? LanguageSetting : ItemLocalizationData.GetNameFor(key).GetLocalizedString();
	}
}
