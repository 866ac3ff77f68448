/*
 * Looks up translated text by hash in the current language's wordlist, held by the live
 * WordlistManager. It returns false with null text when the hash, the manager, the language, that
 * language's list or the entry is missing.
 */
using System.Collections.Generic;

public static class WordlistLookup
{
    public static bool TryGetCurrentString(string hash, UnityEngine.Object context, out string text)
    {
        text = null;
        WordlistManager manager = WordlistManager.instance;
        if (hash == null || manager == null || manager.currentLanguage == null)
        {
            return false;
        }
        return manager.wordlists.TryGetValue(manager.currentLanguage, out Dictionary<string, string> wordlist) && wordlist.TryGetValue(hash, out text);
    }
}
