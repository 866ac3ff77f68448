/*
 * Fallback PlatformMgr that Platform installs when Steam cannot start or its FinishInit throws.
 * Every call gives a neutral answer: no lobby connector, an invalid client, default user ids, an
 * empty id string, failed file sends, and ignored overlay and achievement requests.
 */
using System.Runtime.CompilerServices;
using TMPro;

public class GenericPlatform : PlatformMgr
{
    public LobbyConnector CreateLobbyConnector() => null;

    public void Update()
    {
    }

    public bool IsClientValid() => false;

    public PlatformUserId LocalPlayerId() => default(PlatformUserId);

    public string ClientIdToString() => "";

    public PlatformUserId ClientIdFromString(string s) => default(PlatformUserId);

    public bool SendFile(string saveString, PlatformUserId target) => false;

    public void OpenWebOverlay(string url)
    {
    }

    public void SetAchievement(string id)
    {
    }

    public void SetPartialAchievement(string id, int amount, int target)
    {
    }

    public bool InitWouldBlock() => false;

    public void FinishInit()
    {
    }

    /// <summary>
    /// Reports permission as granted, so TechFriend.LobbyCompatible never rejects a lobby over the
    /// mod requirement on this fallback.
    /// </summary>
    public bool HasMultiplayerPermission() => true;

    public void AskForMultiplayerPermission()
    {
    }
}
