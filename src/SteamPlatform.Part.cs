/*
 * Keeps the most recently awoken instance and publishes a language code in Steam rich presence
 * under the key "language".
 */
using UnityEngine;

public partial class SteamPlatform : MonoBehaviour
{
    public static SteamPlatform instance;

    public void Awake()
    {
        instance = this;
    }

    public static void SetLanguage(string languageCode)
    {
        Steamworks.SteamFriends.SetRichPresence("language", languageCode);
    }
}
