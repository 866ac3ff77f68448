/*
 * Contract each platform backend fulfils, plus default members that gate achievements.
 * Platform.Init calls FinishInit on whichever implementation it chose. TrySetAchievement and
 * TrySetPartialAchievement forward to the backend only when CanUseAchievements holds, and report
 * whether they did.
 */
using Steamworks.Data;

public interface PlatformMgr
{
    bool InitWouldBlock();

    void FinishInit();

    LobbyConnector CreateLobbyConnector();

    void Update();

    bool IsClientValid();

    PlatformUserId LocalPlayerId();

    string ClientIdToString();

    PlatformUserId ClientIdFromString(string s);

    bool SendFile(string saveString, PlatformUserId target);

    /// <summary>
    /// Opens web overlay. Not guaranteed to work on all platforms. Be prepared to fail gracefully.   
    /// </summary>
    void OpenWebOverlay(string url);

    void SetAchievement(string id);

    void SetPartialAchievement(string id, int amount, int target);

    bool HasMultiplayerPermission();

    void AskForMultiplayerPermission();

    /// <summary>
    /// Achievements need a version setting that allows them and a save without custom game
    /// settings. As default interface members, these are reachable only through a PlatformMgr-typed
    /// reference such as Platform.mgr.
    /// </summary>
    public bool CanUseAchievements => FlowManager.instance.versionSetting.AllowsAchievements() && !SaveState.instance.HasCustomGameSettings;

    public bool TrySetAchievement(string id)
    {
        if (CanUseAchievements)
        {
            SetAchievement(id);
            return true;
        }
        return false;
    }

    public bool TrySetPartialAchievement(string id, int amount, int target)
    {
        if (CanUseAchievements)
        {
            SetPartialAchievement(id, amount, target);
            return true;
        }
        return false;
    }
}
