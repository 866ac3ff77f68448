/*
 * Runs the platform layer end to end through the game's session helpers. The first test boots to
 * the menu and checks that the Steam platform becomes the one active manager with file-backed
 * cloud saves. It then runs achievements past the version gate and a game-mode setting gate,
 * checks lobby compatibility under a platform that refuses multiplayer permission, and sends a
 * save as packets that are put back together. The second test takes the Steam lobby connector
 * through a privacy change, joining, inviting, leaving and rejoining a previous lobby, checking
 * the status screen and network discovery along the way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirror;
using Steamworks;
using Steamworks.Data;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    /// <summary>
    /// Stub manager whose HasMultiplayerPermission returns false and whose other members return
    /// neutral defaults. It is swapped into Platform.mgr only to show a lobby-holding friend
    /// becoming incompatible.
    /// </summary>
    sealed class NoPermissionPlatform : PlatformMgr
    {
        public bool InitWouldBlock() => false;
        public void FinishInit() { }
        public LobbyConnector CreateLobbyConnector() => null;
        public void Update() { }
        public bool IsClientValid() => false;
        public PlatformUserId LocalPlayerId() => default;
        public string ClientIdToString() => "";
        public PlatformUserId ClientIdFromString(string s) => default;
        public bool SendFile(string saveString, PlatformUserId target) => false;
        public void OpenWebOverlay(string url) { }
        public void SetAchievement(string id) { }
        public void SetPartialAchievement(string id, int amount, int target) { }
        public bool HasMultiplayerPermission() => false;
        public void AskForMultiplayerPermission() { }
    }

    [Fact]
    public void TheStartPicksSteamWhichGatesAchievementsAndSendsASaveInChunks()
    {
        FlowManager flow = Session.BootToMenu();
        SteamPlatform steam = Assert.IsType<SteamPlatform>(Platform.mgr);
        Assert.Same(SteamPlatform.instance, steam);
        Assert.Same(Platform.mgr, Platform.currentMgr);
        Assert.IsType<FileCloudSaveMgr>(Platform.cloudSaves);

        // The version setting disallows achievements at this point, so even a full 100 of 100
        // partial is refused. The false comes from the gate, not from the amounts.
        Assert.False(Platform.mgr.TrySetPartialAchievement("PLATFORM_TEST_BUILD", 100, 100));
        flow.versionSetting.allowAchievements = true;
        // Partial progress adds up: 60 of 100 is accepted but leaves the achievement locked, and
        // the further 40 brings it to 100, which unlocks it.
        Assert.True(Platform.mgr.TrySetPartialAchievement("PLATFORM_TEST_BUILD", 60, 100));
        Assert.False(new Achievement("PLATFORM_TEST_BUILD").State);
        Assert.True(Platform.mgr.TrySetPartialAchievement("PLATFORM_TEST_BUILD", 40, 100));
        Assert.True(new Achievement("PLATFORM_TEST_BUILD").State);
        // A saved game-mode setting blocks achievements even while the version allows them. The
        // list is cleared right after, so the later steps see an unmodified save.
        SaveState.instance.gameModeSettings.Add(new SaveState.GameModeSettingSaveInfo { definitionName = "Power", value = 2f });
        Assert.False(Platform.mgr.TrySetAchievement("PLATFORM_TEST_GATED"));
        SaveState.instance.gameModeSettings.Clear();
        flow.versionSetting.allowAchievements = false;
        // Resets the partial stat so a rerun starts this achievement from zero.
        SteamUserStats.SetStat("PLATFORM_TEST_BUILD_partial", 0);

        // An online friend with a lobby is compatible while Steam is active but not under the
        // refusing stub. A default friend with no lobby stays compatible even under the stub.
        var friend = new TechFriend { isOnline = true, friendName = " Ada ", lobby = new PlatformLobby() };
        Assert.True(friend.LobbyCompatible());
        Platform.mgr = new NoPermissionPlatform();
        Assert.False(friend.LobbyCompatible());
        Assert.True(new TechFriend().LobbyCompatible());
        // Restores the Steam manager, because the chunked send below goes through it.
        Platform.mgr = steam;

        string save = SaveState.SerializeObject(new SaveState { name = "Chunked", day = 9 });
        const int max = 64;
        // Ceiling division of the UTF-8 byte count by the chunk size. For example, 150 bytes gives
        // (150 + 63) / 64 = 3 messages.
        int messages = (Encoding.UTF8.GetByteCount(save) + max - 1) / max;
        // More than two chunks means a first, a middle and a last piece are all exercised.
        Assert.True(messages > 2);
        for (int i = 0; i < messages; i++)
        {
            Assert.True(steam.SendPartialData(save, max, i, messages, steam.LocalPlayerId()));
        }
        var parts = new List<string>();
        // Drains every queued packet sent to the local player. Each must fit in 64 bytes, and the
        // count must equal the number sent before the pieces are decompressed back into a save
        // with the original name and day.
        while (SteamNetworking.ReadP2PPacket() is P2Packet packet)
        {
            Assert.True(packet.Data.Length <= max);
            parts.Add(Encoding.UTF8.GetString(packet.Data));
        }
        Assert.Equal(messages, parts.Count);
        Assert.NotNull(SaveStateFileUtility.DecompressToSaveState(parts, out SaveState arrived));
        Assert.Equal("Chunked", arrived.name);
        Assert.Equal(9, arrived.day);
    }

    [Fact]
    public void TheGamesLobbyIsPrivateAndIsJoinedListedLeftAndRejoined()
    {
        Session.Start();
        var connector = Assert.IsType<SteamLobbyConnector>(NetworkConnector.instance.currentLobbyConnector);
        Lobby lobby = connector.SteamLobby.Value;
        Assert.Equal(lobby.Id, connector.joinedLobby.Value.Id);
        Assert.Equal(SteamClient.SteamId, connector.GetLobbyID());
        Assert.Equal("", TechTransport.screen.status.text);
        Assert.False(TechTransport.screen.ui.activeSelf);
        // A fresh lobby starts private, so an unfiltered search finds nothing.
        Assert.Empty(SteamMatchmaking.LobbyList.RequestAsync().Result);

        // Marking the cached setting public and reapplying the lobby type lists the lobby with
        // Joinable set to True. The flag is set back to private afterwards.
        connector.newGame.cachedIsPublicLobby = true;
        connector.UpdateLobbyType();
        Assert.Equal("Your lobby is public.", TechTransport.screen.status.text);
        Assert.Equal(new[] { lobby.Id }, SteamMatchmaking.LobbyList.WithKeyValue("Joinable", "True").RequestAsync().Result.Select(l => l.Id));
        connector.newGame.cachedIsPublicLobby = false;

        connector.JoinLobby(new PlatformLobby { isFromSteam = true, lobby = lobby });
        Assert.Equal("Joining " + SteamClient.Name + "'s game.", TechTransport.screen.status.text);
        Assert.False(Game.main_player.isHost);
        Engine.Frame(0.02f);
        Assert.Equal(lobby.Id, connector.GetLobby().lobby.Value.Id);

        // Invites go out both directly on the Steam lobby and through the connector's
        // platform-neutral id.
        Assert.True(lobby.InviteFriend(new SteamId { Value = 76561197960265730UL }));
        connector.InviteFriend(new PlatformUserId(new SteamId { Value = 76561197960265731UL }));
        // Leaving clears the joined lobby, stops the network client, restarts local discovery and
        // leaves the lobby with no members.
        connector.LeaveLobby();
        Assert.False(connector.IsInLobby());
        Assert.Null(connector.joinedLobby);
        Assert.False(NetworkClient.active);
        Assert.True(CustomNetworkDiscovery.instance.isSearching);
        Assert.Equal(0, lobby.MemberCount);

        // Creates a second lobby to act as the previous one. Rejoining it after leaving puts the
        // connector back inside it and stops discovery.
        Lobby previous = SteamMatchmaking.CreateLobbyAsync(4).Result.Value;
        Engine.Frame(0.02f);
        connector.LeaveLobby();
        connector.previousLobby = previous;
        connector.RejoinPreviousLobby();
        Engine.Frame(0.02f);
        Assert.True(connector.IsInLobby());
        Assert.Equal(previous.Id, connector.GetLobby().lobby.Value.Id);
        Assert.False(CustomNetworkDiscovery.instance.isSearching);

        // With the joined lobby set to the previous one, rejoining ends outside any lobby. With no
        // previous lobby, rejoining ends with discovery searching again.
        connector.joinedLobby = previous;
        connector.RejoinPreviousLobby();
        Assert.False(connector.IsInLobby());
        connector.previousLobby = null;
        connector.RejoinPreviousLobby();
        Assert.True(CustomNetworkDiscovery.instance.isSearching);
        Session.End();
    }
}
