using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PowerTests;

public class MultiplayerUITests
{
    sealed class NexusMenu
    {
        public MachineManager Manager = NewManager();
        public NexusDefinition Def = NewDef<NexusDefinition>("nexus");
        public NexusUI UI;
        public NexusUIFastTravelTab FastTravel;
        public NexusUILaserGamesTab LaserGames;
        public Player Player;

        public NexusMenu()
        {
            Def.FastTravelInputHoldDuration = 1f;
            Def.StartMatchInputHoldDuration = 2f;
            Player = new GameObject("Player").AddComponent<Player>();
            UI = new GameObject("Nexus Menu").AddComponent<NexusUI>();
            UI._mouseInteraction = UI.gameObject.AddComponent<MouseInteraction>();
            UI._nameInputField = new GameObject("Name").AddComponent<NameInputField>();
            FastTravel = Tab<NexusUIFastTravelTab>("Fast Travel");
            var entry = new GameObject("Entry").AddComponent<NexusUITeleportTarget>();
            entry._mouseInteraction = entry.gameObject.AddComponent<MouseInteraction>();
            Set(FastTravel, "_teleportEntryPrefab", entry.gameObject);
            LaserGames = Tab<NexusUILaserGamesTab>("Laser Games");
            var teamButton = new GameObject("Team").AddComponent<NexusUIPlayerTeamButton>();
            Set(LaserGames, "_teamButtonPrefab", teamButton);
            Set(LaserGames, "_controllerButtonPromptsLayoutGroup", LaserGames.gameObject.AddComponent<FastLayoutGroup>());
            Set(LaserGames, "_startGameButton", LaserGames.gameObject.AddComponent<MouseInteraction>());
            UI._tabFastTravel = new NexusUI.TabSetup { TabButton = Button("Fast Travel Tab"), Content = FastTravel };
            UI._tabLaserGames = new NexusUI.TabSetup { TabButton = Button("Laser Games Tab"), Content = LaserGames };
            Engine.Frame(0.1f);
        }

        T Tab<T>(string name) where T : NexusUITab
        {
            var panel = new GameObject(name);
            panel.transform.SetParent(UI.transform, false);
            return panel.AddComponent<T>();
        }

        static Button Button(string name)
        {
            var button = new GameObject(name).AddComponent<Button>();
            button.gameObject.AddComponent<Animator>();
            return button;
        }

        public MachineInstanceRef<NexusInstance> Nexus(int x, string name, EMultiplayerTeam team)
        {
            var nexus = (MachineInstanceRef<NexusInstance>)Manager.Build(Def, 0, new Vector3Int(x, 0, 0));
            nexus.Get().displayName = name;
            nexus.Get().team = team;
            return nexus;
        }

        public void Dispose()
        {
            UI.OnClose();
            Clear(UI, Player, Manager, Def);
        }
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }

    [Fact]
    public void TheFastTravelListSortsGreenBlueRedNoneAndHoldingAnEntryTeleportsThePlayer()
    {
        var menu = new NexusMenu();
        MachineInstanceRef<NexusInstance> home = menu.Nexus(0, "Home", EMultiplayerTeam.None);
        home.Get().freeTeleports = true;
        home.Get().commonInfo.IsProtected = true;
        menu.Nexus(10, "Zulu", EMultiplayerTeam.None);
        menu.Nexus(20, "Red", EMultiplayerTeam.Team_1);
        menu.Nexus(30, "Blue", EMultiplayerTeam.Team_2);
        menu.Nexus(40, "Green", EMultiplayerTeam.Team_3);
        menu.Nexus(50, "Alpha", EMultiplayerTeam.None);

        menu.UI.Open(home);
        var entries = menu.FastTravel.GetComponentsInChildren<NexusUITeleportTarget>().Select(e => e._nexusName.text);
        Assert.Equal(new[] { "Green", "Blue", "Red", "Alpha", "Zulu" }, entries);

        NexusUITeleportTarget target = menu.FastTravel.GetComponentsInChildren<NexusUITeleportTarget>()[1];
        target._mouseInteraction.mouseDownCallback();
        Run(0.5f);
        Assert.Equal(0.5f, target._teleportProgressBar.fillAmount, 1);
        Run(0.6f);
        Assert.Equal(new Vector3(30f, 0f, 0f), menu.Player.transform.position);
        Assert.False(menu.FastTravel.DoesConsumeBackButton());
        menu.Dispose();
    }

    [Fact]
    public void ATeleportIsRefusedToTheInspectedNexusAnUnlistedOneOrWithoutCharge()
    {
        var menu = new NexusMenu();
        menu.Def.teleportEnergyCost = 1f;
        MachineInstanceRef<NexusInstance> home = menu.Nexus(0, "Home", EMultiplayerTeam.None);
        home.Get().commonInfo.IsProtected = true;
        MachineInstanceRef<NexusInstance> other = menu.Nexus(10, "Other", EMultiplayerTeam.Team_1);
        menu.UI.Open(home);

        Assert.False(menu.FastTravel.CanTeleportFromNexus(home.instanceId, out NexusUIFastTravelTab.ETeleportResult result));
        Assert.Equal(NexusUIFastTravelTab.ETeleportResult.Error_InvalidNexus, result);
        Assert.False(menu.FastTravel.CanTeleportFromNexus(other.instanceId, out result));
        Assert.Equal(NexusUIFastTravelTab.ETeleportResult.Error_NotEnoughCharge, result);
        menu.FastTravel.TryToStartTeleport(other.instanceId);
        Assert.False(menu.FastTravel.DoesConsumeBackButton());
        home.Get().freeTeleports = true;
        Assert.True(menu.FastTravel.CanTeleportFromNexus(other.instanceId, out result));
        menu.Dispose();
    }

    [Fact]
    public void TheLaserGamesTabOffersBlueRedGreenWithTheNexusTeamPickedAndItsStartTimerStopsWhenTheNexusMoves()
    {
        var menu = new NexusMenu();
        MachineInstanceRef<NexusInstance> home = menu.Nexus(0, "Home", EMultiplayerTeam.Team_1);
        home.Get().isUsedForGames = true;
        var local = menu.Player.gameObject.AddComponent<NetworkedPlayer>();
        local.currentNexusInstance = home.Get();
        var localPlayer = typeof(Mirror.NetworkClient).GetProperty("localPlayer");
        localPlayer.SetValue(null, menu.Player.gameObject.AddComponent<Mirror.NetworkIdentity>());
        menu.UI.Open(home);
        menu.UI.CurrentTab = NexusUI.ETab.LaserGames;
        menu.UI.OnClose();
        menu.UI.Open(home);

        NexusUIPlayerTeamButton[] buttons = menu.LaserGames.GetComponentsInChildren<NexusUIPlayerTeamButton>();
        Assert.Equal(new[] { EMultiplayerTeam.Team_2, EMultiplayerTeam.Team_1, EMultiplayerTeam.Team_3 }, buttons.Select(b => b.Data));
        Assert.Equal(new[] { true, false, true }, buttons.Select(b => b._button.interactable));
        Assert.False(menu.UI._tabLaserGames.TabButton.interactable);

        menu.LaserGames.StartMatchStartTimer();
        Run(1f);
        var progress = (Image)typeof(NexusUILaserGamesTab).GetField("_startMatchProgressBar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu.LaserGames);
        Assert.Equal(0.5f, progress.fillAmount, 1);
        home.Get().gridInfo.originGridCoord = new Vector3Int(2, 0, 0);
        Run(0.2f);
        Assert.False(progress.enabled);
        localPlayer.SetValue(null, null);
        menu.Dispose();
    }

    static MultiplayerGameState StartGame(NetworkedPlayer host, int gameId)
    {
        host.inGame = true;
        host.insideHomebase = true;
        host.currentGameId = gameId;
        host.TeamAssignment = EMultiplayerTeam.Team_2;
        MultiplayerGameState game = MultiplayerGameState.instance;
        game.Local_TryCreateGame(gameId, out _);
        game.Host_StartCountdown();
        Run(5.3f);
        return game;
    }

    static void EndGames()
    {
        Session.End();
        NetworkingManager.Singleton._gameState = null;
        NetworkingManager.Games.Clear();
        NetworkingManager.PerPlayerGameState.Clear();
        NetworkingManager.GameLaunchInitializedRealTime = -1;
        MultiplayerGameState.RuntimeLogic = MultiplayerGameState.ActiveLogic = null;
    }

    [Fact]
    public void TheGamesHudShowsTheRunningAsteroidsGameAndItsMatchOverScreen()
    {
        MultiplayerGameState game = StartGame(Session.Start(), 801);
        var hud = Object.FindObjectOfType<MultiplayerGamesHUD>();
        var logic = (MultiplayerGameLogicAsteroids)MultiplayerGameState.ActiveLogic;
        Assert.True(hud.m_activeGame.activeSelf);
        Assert.True(hud.m_asteroids.gameObject.activeSelf);
        Assert.False(hud.m_lootWorld.gameObject.activeSelf);
        Assert.Equal(logic.Score.ToString(), hud.m_asteroids.m_asteroidsScore.text);
        Assert.Equal("Wave " + logic.CurrentDisplayWave, hud.m_asteroids.m_asteroidsWaveName.text);

        NetworkingManager.GameLaunchInitializedRealTime -= 10f;
        logic.ChangeNexusHealth(-3);
        Run(0.5f);
        Assert.Equal(MultiplayerGameState.EGameState.Ended, game.CurrentState);
        Assert.False(hud.m_activeGame.activeSelf);
        Assert.False(hud.m_asteroids.gameObject.activeSelf);
        Assert.True(hud._matchOverInstance.gameObject.activeSelf);
        Assert.True(hud._matchOverInstance.m_matchEndAsteroids.activeSelf);
        Assert.Equal("Stat Row: Total Time:", hud._matchOverInstance.m_statsParent.GetChild(1).name);
        EndGames();
    }

    [Fact]
    public void AnotherPlayersPingShowsItsIndicatorOnThePingHudUntilItEndsAndGivesItsSlotBack()
    {
        Session.Start();
        NetworkedPlayer ann = Session.Join("Ann", out Mirror.NetworkConnectionToClient connection);
        var hud = Object.FindObjectOfType<MultiplayerPingHUD>();
        var target = new Vector3(3f, 0f, 12f);
        NetworkLibrary.Host_ProcessAction(connection, new PingAction { info = new PingInfo { shooterNetId = ann.netId, target = target, targetName = "Ore" } });

        PingIndicatorUI indicator = hud._indicatorContainer.GetComponentsInChildren<PingIndicatorUI>().Single();
        Assert.Equal("Ann", indicator._sourcePlayerNameText.text);
        Assert.Equal("ORE", indicator._hitTargetNameText.text);
        Assert.Equal(Vector3.Distance(target, Player.instance.transform.position).ToString("F1") + "M", indicator._distanceText.text);
        Assert.Equal(1f, indicator._durationRemaining.value);
        Assert.Equal(LaserPingTool.MAX_PING_INDICATORS - 1, LaserPingTool._availableIndeces.Count);

        Run(10.2f);
        Assert.Empty(hud._indicatorContainer.GetComponentsInChildren<PingIndicatorUI>());
        Assert.Equal(LaserPingTool.MAX_PING_INDICATORS, LaserPingTool._availableIndeces.Count);
        Session.End();
    }
}
