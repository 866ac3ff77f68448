/*
 * Component that sets itself as the static instance on Awake, so the last one to awaken wins. It
 * holds wordlists keyed by language, and within each language by hash.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordlistManager : MonoBehaviour
{
    public static WordlistManager instance;

    public bool autoWriteNew;

    public string debugUntranslated = "UNTRANSLATED";

    public string currentLanguage;

    public Dictionary<string, Dictionary<string, string>> wordlists = new Dictionary<string, Dictionary<string, string>>();

    public void Awake()
    {
        instance = this;
    }
}
