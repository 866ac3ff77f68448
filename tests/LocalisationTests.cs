/*
 * Checks language selection and the order of fallbacks when a hashed string is translated. The
 * test boots the game until the main menu is loaded, switches language through the menu component,
 * then resolves hashes against the active wordlist, the original text and the resource-area table.
 * It removes the entries it added from the shared tables at the end.
 */
using System.Collections.Generic;
using Static_Variables;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LocalisationTests
{
    [Fact]
    public void TheMenusLanguageListSetsTheLanguageAndTranslationFallsBackInOrder()
    {
        Host.Program.Boot();
        // The loop runs up to 2000 frames of 0.02 s, about 40 s, stopping once the main menu is
        // loaded; one more frame then runs.
        for (int frame = 0; frame < 2000 && !SceneManager.GetSceneByName(FlowManager.MAIN_MENU_SCENE_NAME).isLoaded; frame++)
        {
            Engine.Frame(0.02f);
        }
        Engine.Frame(0.02f);
        var words = WordlistManager.instance;
        var lang = Object.FindObjectOfType<TestChangeLang>();
        Assert.Equal("en", words.currentLanguage);
        // An index past the end of the language list still ends with "fr" active after Start runs.
        lang.idx = lang.langs.Count + 1;
        lang.Start();
        Assert.Equal("fr", words.currentLanguage);

        string hello = LocsUtility.GetHashString("Hello");
        Assert.Equal("8B1A9953C4611296A827ABF8C47804D7", hello);
        Assert.Equal(hello, LocsUtility.LookupHashString("Hello"));
        words.wordlists["fr"] = new Dictionary<string, string> { { hello, "Bonjour\\u0021" } };

        Assert.Equal("Bonjour!", LocsUtility.TranslateStringFromHash(hello));
        words.currentLanguage = "en";
        // When English is active, the lookup returns the original text that was hashed.
        Assert.Equal("Hello", LocsUtility.TranslateStringFromHash(hello));
        Assert.Equal("", LocsUtility.TranslateStringFromHash(null));
        Assert.Equal("UNHASHED_STRING", LocsUtility.TranslateStringFromHash("0000"));

        words.autoWriteNew = true;
        // When writing new entries is on, a hash missing from the list returns the untranslated
        // marker and logs the hash with "@Wordlists".
        Assert.Equal(words.debugUntranslated, LocsUtility.TranslateStringFromHash("0001", words));
        Assert.Contains("0001@Wordlists", Fields.instance.untranslatedLogs);

        Fields.instance.resourceAreaTranslations["0002"] = "Area name";
        Fields.instance.resourceAreaTranslations["0003"] = null;
        Assert.Equal("Area name", LocsUtility.TranslateStringFromHash("0002", "Original"));
        Assert.Equal("Original", LocsUtility.TranslateStringFromHash("0003", "Original"));
        Assert.Equal("Original", LocsUtility.TranslateStringFromHash("0004", "Original"));
        Assert.Contains("0004 @ ", LocsUtility.untranslated);

        LocsUtility.hashConversions.Remove(hello);
        LocsUtility.untranslated.Remove("0004 @ ");
        Fields.instance.untranslatedLogs.Clear();
        Fields.instance.resourceAreaTranslations.Clear();
        words.autoWriteNew = false;
    }
}
