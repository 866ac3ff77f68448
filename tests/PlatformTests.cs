using System.Collections.Generic;
using System.Text;
using Mirror;
using Steamworks;
using Steamworks.Data;
using UnityEngine;
using Xunit;

public class PlatformTests
{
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

    static FlowManager previousFlow;

    static FlowManager NewFlow(bool allowAchievements)
    {
        previousFlow = FlowManager.instance;
        Platform.mgr = null;
        var go = new GameObject("Flow");
        go.SetActive(false);
        FlowManager flow = go.AddComponent<FlowManager>();
        flow.versionSetting = new BuildVersionSetting();
        flow.versionSetting.allowAchievements = allowAchievements;
        FlowManager.instance = flow;
        return flow;
    }

    static void ResetPlatform(FlowManager flow)
    {
        if (SteamPlatform.instance != null)
        {
            Object.DestroyImmediate(SteamPlatform.instance.gameObject);
        }
        SteamPlatform.instance = null;
        Platform.mgr = null;
        Platform.currentMgr = null;
        Platform.cloudSaves = null;
        SteamClient.Shutdown();
        SaveState.instance = new SaveState();
        Object.DestroyImmediate(flow.gameObject);
        FlowManager.instance = previousFlow;
    }

    [Fact]
    public void SteamPlatformRoundTripsIdsTriggersPartialAchievementsAndSendsASaveInChunks()
    {
        FlowManager flow = NewFlow(true);
        SteamClient.Init(0);
        Platform.Init();
        SteamPlatform steam = Assert.IsType<SteamPlatform>(Platform.mgr);
        Assert.Same(SteamPlatform.instance, steam);
        Assert.Same(Platform.mgr, Platform.currentMgr);

        string id = steam.ClientIdToString();
        Assert.Equal(SteamClient.SteamId.ToString(), id);
        Assert.Equal(SteamClient.SteamId, steam.ClientIdFromString(id).steamId);
        Assert.Equal(SteamClient.SteamId, steam.LocalPlayerId().steamId);

        Assert.True(Platform.mgr.TrySetPartialAchievement("PLATFORM_TEST_BUILD", 60, 100));
        Assert.False(new Achievement("PLATFORM_TEST_BUILD").State);
        Assert.True(Platform.mgr.TrySetPartialAchievement("PLATFORM_TEST_BUILD", 40, 100));
        Assert.True(new Achievement("PLATFORM_TEST_BUILD").State);
        SteamUserStats.SetStat("PLATFORM_TEST_BUILD_partial", 0);

        string save = SaveState.SerializeObject(new SaveState { name = "Chunked", day = 9 });
        const int max = 64;
        int messages = (Encoding.UTF8.GetByteCount(save) + max - 1) / max;
        Assert.True(messages > 2);
        for (int i = 0; i < messages; i++)
        {
            Assert.True(steam.SendPartialData(save, max, i, messages, steam.LocalPlayerId()));
        }
        var parts = new List<string>();
        while (SteamNetworking.ReadP2PPacket() is P2Packet packet)
        {
            Assert.True(packet.Data.Length <= max);
            parts.Add(Encoding.UTF8.GetString(packet.Data));
        }
        Assert.Equal(messages, parts.Count);
        Assert.NotNull(SaveStateFileUtility.DecompressToSaveState(parts, out SaveState arrived));
        Assert.Equal("Chunked", arrived.name);
        Assert.Equal(9, arrived.day);

        ResetPlatform(flow);
    }

    [Fact]
    public void WithoutSteamTheGenericPlatformKeepsSavesAsFilesAndTheGatesRefuse()
    {
        FlowManager flow = NewFlow(false);
        Platform.Init();
        PlatformMgr generic = Assert.IsType<GenericPlatform>(Platform.mgr);
        Assert.Null(SteamPlatform.instance);
        Assert.False(generic.IsClientValid());
        Assert.False(generic.SendFile("save", generic.LocalPlayerId()));
        Assert.Null(generic.CreateLobbyConnector());
        var files = Assert.IsType<FileCloudSaveMgr>(Platform.cloudSaves);
        Assert.Equal(System.IO.Path.Combine(Application.persistentDataPath, "Saves"), files.root);

        SteamClient.Init(0);
        var steam = new GameObject("Steam").AddComponent<SteamPlatform>();
        Platform.mgr = steam;
        Assert.False(Platform.mgr.TrySetAchievement("PLATFORM_TEST_GATED"));
        flow.versionSetting.allowAchievements = true;
        SaveState.instance.gameModeSettings.Add(new SaveState.GameModeSettingSaveInfo { definitionName = "Power", value = 2f });
        Assert.False(Platform.mgr.TrySetAchievement("PLATFORM_TEST_GATED"));
        Assert.False(Platform.mgr.TrySetPartialAchievement("PLATFORM_TEST_GATED", 5, 1));
        Assert.False(new Achievement("PLATFORM_TEST_GATED").State);

        var friend = new TechFriend { isOnline = true, friendName = " Ada ", lobby = new PlatformLobby() };
        Assert.True(friend.LobbyCompatible());
        Platform.mgr = new NoPermissionPlatform();
        Assert.False(friend.LobbyCompatible());
        Assert.True(new TechFriend().LobbyCompatible());

        Assert.Equal("_INVALIDSTEAMID", NewInvalidClientId(steam));
        Assert.Equal(default(PlatformUserId), steam.ClientIdFromString("_INVALIDSTEAMID"));
        Assert.Equal(default(PlatformUserId), steam.LocalPlayerId());
        ResetPlatform(flow);
    }

    static string NewInvalidClientId(SteamPlatform steam)
    {
        SteamClient.Shutdown();
        return steam.ClientIdToString();
    }

    [Fact]
    public void LobbyIsCreatedJoinedListedLeftAndRejoined()
    {
        FlowManager flow = NewFlow(true);
        SteamClient.Init(0);
        var net = new GameObject("Network");
        var manager = net.AddComponent<TechNetworkManager>();
        net.AddComponent<FakeNetworkAuthenticator>();
        var screen = new GameObject("Transport Screen").AddComponent<TechTransportScreen>();
        var discovery = new GameObject("Discovery").AddComponent<CustomNetworkDiscovery>();
        Platform.Init();
        var connector = Assert.IsType<SteamLobbyConnector>(Platform.mgr.CreateLobbyConnector());
        connector.newGame.cachedIsPublicLobby = true;
        SteamMatchmaking.OnLobbyCreated += connector.SteamMatchmaking_OnLobbyCreated;
        Engine.Frame(0.02f);

        Lobby lobby = SteamMatchmaking.CreateLobbyAsync(4).Result.Value;
        lobby.SetData("Joinable", "True");
        lobby.SetData("PVBoolean1", "True");
        lobby.SetData("name:" + SteamClient.SteamId, "Host");
        Engine.Frame(0.02f);
        Assert.True(NetworkServer.active && NetworkClient.active);
        Assert.Equal("Your lobby is public.", screen.status.text);
        Assert.True(connector.IsInLobby());
        Assert.Equal(lobby.Id, connector.joinedLobby.Value.Id);
        Assert.Equal(SteamClient.SteamId, connector.GetLobbyID());

        connector.JoinLobby(new PlatformLobby { isFromSteam = true, lobby = lobby });
        Assert.Equal("Joining " + SteamClient.Name + "'s game.", screen.status.text);
        Assert.False(Game.main_player.isHost);
        Engine.Frame(0.02f);
        Assert.Equal(lobby.Id, connector.GetLobby().lobby.Value.Id);

        var entryPrefab = new GameObject("Entry").AddComponent<TechServerBrowserEntry>();
        new GameObject("Label").AddComponent<TMPro.TextMeshProUGUI>().transform.SetParent(entryPrefab.JoinButton.transform, false);
        var menu = new GameObject("Friends").AddComponent<FriendsMenu>();
        menu.entryPrefab = entryPrefab;
        connector.RequestFriendsList(menu);
        Assert.Equal(ContentType.Friends, menu.content);
        TechServerBrowserEntry listed = Assert.Single(menu.games);
        Assert.Equal(SteamClient.Name, listed.friend.FriendNameRaw);
        Assert.False(listed.JoinButton.interactable);
        Assert.Equal("Current\nGame", listed.JoinButton.GetComponentInChildren<TMPro.TMP_Text>().text);

        connector.InviteFriend(new PlatformUserId(new SteamId { Value = 76561197960265730UL }));
        connector.LeaveLobby();
        Assert.False(connector.IsInLobby());
        Assert.Null(connector.joinedLobby);
        Assert.False(NetworkClient.active);
        Assert.True(discovery.isSearching);
        Assert.Equal(0, lobby.MemberCount);

        Lobby previous = SteamMatchmaking.CreateLobbyAsync(4).Result.Value;
        Engine.Frame(0.02f);
        connector.LeaveLobby();
        connector.previousLobby = previous;
        connector.RejoinPreviousLobby();
        Engine.Frame(0.02f);
        Assert.True(connector.IsInLobby());
        Assert.Equal(previous.Id, connector.GetLobby().lobby.Value.Id);
        Assert.False(discovery.isSearching);

        connector.joinedLobby = previous;
        connector.RejoinPreviousLobby();
        Assert.False(connector.IsInLobby());
        connector.previousLobby = null;
        connector.RejoinPreviousLobby();
        Assert.True(discovery.isSearching);

        SteamMatchmaking.OnLobbyCreated -= connector.SteamMatchmaking_OnLobbyCreated;
        SteamMatchmaking.OnLobbyEntered -= connector.SteamMatchmaking_OnLobbyEntered;
        SteamMatchmaking.OnLobbyDataChanged -= connector.SteamMatchmaking_OnLobbyDataChanged;
        SteamMatchmaking.OnLobbyMemberJoined -= connector.SteamMatchmaking_OnLobbyMemberJoined;
        SteamFriends.OnGameLobbyJoinRequested -= connector.SteamFriends_OnGameLobbyJoinRequested;
        SteamFriends.OnGameRichPresenceJoinRequested -= connector.SteamFriends_OnGameRichPresenceJoinRequested;
        manager.StopHost();
        foreach (Object o in new Object[] { net, screen.gameObject, discovery.gameObject, entryPrefab.gameObject, menu.gameObject })
        {
            Object.DestroyImmediate(o);
        }
        TechTransport.screen = null;
        CustomNetworkDiscovery.instance = null;
        ResetPlatform(flow);
    }
}
