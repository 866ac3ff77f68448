/*
 * Exercises the nexus menu, its fast-travel and laser-games tabs, the games HUD and the ping HUD
 * by starting a session, building nexuses, opening menus through simulated interaction and
 * advancing time with PowerTests.Run. The helpers at the top build a named, team-assigned nexus,
 * open its menu, find a tab even while it is inactive, and read private message objects by
 * reflection. Each test closes the menus it opened and ends the session or the games before
 * returning. The menus, game state and HUDs are reached through static instances and scene
 * lookups, so anything left open stays reachable by the next test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PowerTests;

public class MultiplayerUITests
{
    /// <summary>
    /// Builds a nexus at column x and sets its name and team through its NetworkAction_ methods;
    /// the returned ref is what tests pass to Open and compare by instanceId.
    /// </summary>
    static MachineInstanceRef<NexusInstance> Nexus(int x, string name, EMultiplayerTeam team)
    {
        var nexus = MachineTests.Build<NexusInstance>("Nexus", x);
        nexus.Get().NetworkAction_SetName(name);
        nexus.Get().NetworkAction_SetTeam(team);
        return nexus;
    }

    /// <summary>
    /// Interacts at the nexus position and then takes the first NexusUI in the scene, so only one
    /// menu may be open at a time; tests that switch nexus close the first menu before opening the
    /// next.
    /// </summary>
    static NexusUI Open(MachineInstanceRef<NexusInstance> nexus)
    {
        MachineTests.Interact(nexus.Get().Position);
        return Object.FindObjectOfType<NexusUI>();
    }

    /// <summary>
    /// The true argument includes inactive children, so a tab is found even when another tab is the
    /// one shown.
    /// </summary>
    static T Tab<T>(NexusUI menu) where T : NexusUITab => menu.GetComponentInChildren<T>(true);

    /// <summary>
    /// Reads a private instance field by reflection and casts it to GameObject; if the field name
    /// does not match, GetField returns null and the GetValue call throws.
    /// </summary>
    static GameObject Message(NexusUIFastTravelTab tab, string field) => (GameObject)typeof(NexusUIFastTravelTab).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tab);

    [Fact]
    public void InteractingWithANexusOpensItsMenuWhoseFastTravelListSortsGreenBlueRedNoneAndHoldingAnEntryTeleportsThePlayer()
    {
        NetworkedPlayer local = Session.Start();
        MachineInstanceRef<NexusInstance> home = Nexus(0, "Home", EMultiplayerTeam.None);
        // The player's current nexus is home, and free teleports mean no charge is needed; in the
        // refusal test below, the same pair without freeTeleports gives Error_NotEnoughCharge.
        local.currentNexusInstance = home.Get();
        home.Get().freeTeleports = true;
        // Names and teams are picked so that creation order differs from the expected list: Green
        // (Team_3), Blue (Team_2), Red (Team_1), then the None nexuses by name, Alpha before Zulu.
        Nexus(10, "Zulu", EMultiplayerTeam.None);
        Nexus(20, "Red", EMultiplayerTeam.Team_1);
        Nexus(30, "Blue", EMultiplayerTeam.Team_2);
        Nexus(40, "Green", EMultiplayerTeam.Team_3);
        Nexus(50, "Alpha", EMultiplayerTeam.None);

        NexusUI menu = Open(home);
        Assert.True(menu.IsOpen);
        Assert.Equal(home.instanceId, MenuSystem.openMachine.instanceId);
        var fastTravel = Tab<NexusUIFastTravelTab>(menu);
        NexusUITeleportTarget[] entries = fastTravel.GetComponentsInChildren<NexusUITeleportTarget>();
        // Home, the nexus being inspected, is not listed; only the five others appear.
        Assert.Equal(new[] { "Green", "Blue", "Red", "Alpha", "Zulu" }, entries.Select(e => e._nexusName.text));

        // Entry 1 is Blue at x 30; a hold is simulated by pressing and letting frames run without
        // a release.
        entries[1]._mouseInteraction.mouseDownCallback();
        Run(0.5f);
        // Half a second of holding gives a half-full bar, compared after rounding to one decimal,
        // so a full hold takes about one second.
        Assert.Equal(0.5f, entries[1]._teleportProgressBar.fillAmount, 1);
        Assert.True(Message(fastTravel, "_teleportEnabledMessage").activeSelf);
        Assert.False(Message(fastTravel, "_teleportErrorNoCharge").activeSelf);
        // A further 0.6 s brings the hold to 1.1 s, past a full bar; the player is then expected
        // at Blue's x 30, z 0, with height left out of the check.
        Run(0.6f);
        Assert.Equal(new Vector2(30f, 0f), new Vector2(Player.instance.transform.position.x, Player.instance.transform.position.z));
        Assert.False(fastTravel.DoesConsumeBackButton());
        menu.OnClose();
        Session.End();
    }

    [Fact]
    public void TheNexusMenusNameFieldStripsControlCharactersCapsItsLengthAndRenamesTheNexusOrFallsBackToPlayer()
    {
        Session.Start();
        MachineInstanceRef<NexusInstance> home = Nexus(0, "Home", EMultiplayerTeam.None);
        NexusUI menu = Open(home);
        NameInputField field = menu._nameInputField;
        // The counter shows the current name length against the cap: Home has 4 characters, the
        // cap is 12.
        Assert.Equal("4 / 12", field.characterLimitText.text);

        field.Focus();
        Engine.Frame(0.1f);
        // Tab, newline and bell characters are dropped from Name, leaving Ripley.
        field.inputField.text = "Ri\tp\nley\u0007";
        Assert.Equal("Ripley", field.Name);
        // Sixteen letters are entered; the counter stops at 12 / 12 and on unfocus the nexus keeps
        // only the first twelve, ABCDEFGHIJKL.
        field.inputField.text = "ABCDEFGHIJKLMNOP";
        Assert.Equal("12 / 12", field.characterLimitText.text);
        field.OnUnfocus();
        Engine.Frame(0.1f);
        Assert.Equal("ABCDEFGHIJKL", home.Get().displayName);

        field.Focus();
        Engine.Frame(0.1f);
        // Input of only spaces is expected to rename the nexus to the fallback Player, and
        // unfocusing clears the static focused field.
        field.inputField.text = "   ";
        field.OnUnfocus();
        Engine.Frame(0.1f);
        Assert.Equal("Player", home.Get().displayName);
        Assert.Null(NameInputField.FocusedInputField);
        // A '\0' result rejects the typed character: with 13 characters present, past the cap of
        // 12, the extra 'a' is refused and the counter is expected in ColorLib.RedStatus.
        Assert.Equal('\0', field.ValidateInputCallback("ABCDEFGHIJKLM", 13, 'a'));
        Assert.Equal(ColorLib.RedStatus, field.characterLimitText.color);
        menu.OnClose();
        Session.End();
    }

    [Fact]
    public void ATeleportIsRefusedToTheInspectedNexusAnUnlistedOneOrWithoutCharge()
    {
        Session.Start();
        MachineInstanceRef<NexusInstance> home = Nexus(0, "Home", EMultiplayerTeam.None);
        MachineInstanceRef<NexusInstance> other = Nexus(10, "Other", EMultiplayerTeam.Team_1);
        NexusUI menu = Open(home);
        var fastTravel = Tab<NexusUIFastTravelTab>(menu);

        // The nexus whose menu is open is never a valid target and reports Error_InvalidNexus.
        Assert.False(fastTravel.CanTeleportFromNexus(home.instanceId, out NexusUIFastTravelTab.ETeleportResult result));
        Assert.Equal(NexusUIFastTravelTab.ETeleportResult.Error_InvalidNexus, result);
        // Other is a real target, but home has no free teleports and no charge, so the result is
        // Error_NotEnoughCharge.
        Assert.False(fastTravel.CanTeleportFromNexus(other.instanceId, out result));
        Assert.Equal(NexusUIFastTravelTab.ETeleportResult.Error_NotEnoughCharge, result);
        // After a refused start the tab is still expected not to consume the back button.
        fastTravel.TryToStartTeleport(other.instanceId);
        Assert.False(fastTravel.DoesConsumeBackButton());
        // Enabling free teleports on home is enough to turn the same check into a success.
        home.Get().freeTeleports = true;
        Assert.True(fastTravel.CanTeleportFromNexus(other.instanceId, out result));
        menu.OnClose();
        Session.End();
    }

    [Fact]
    public void TheLaserGamesTabOffersTeamsAndMatchesAndHoldingStartWithANexusPickedStartsTheMatchUnlessTheNexusMoves()
    {
        NetworkedPlayer local = Session.Start();
        MachineInstanceRef<NexusInstance> home = Nexus(0, "Home", EMultiplayerTeam.Team_1);
        // Both nexuses are flagged for games; home is Team_1 and the rival Team_2.
        home.Get().NetworkAction_SetIsUsedForGames(true);
        local.currentNexusInstance = home.Get();
        Nexus(10, "Rival", EMultiplayerTeam.Team_2).Get().NetworkAction_SetIsUsedForGames(true);
        NexusUI menu = Open(home);
        // Selects the laser-games tab, then closes and reopens the menu; the reopened menu is
        // expected to show that tab, with its tab button no longer interactable.
        menu._tabLaserGames.TabButton.onClick.Invoke();
        menu.OnClose();
        menu = Open(home);

        var laserGames = Tab<NexusUILaserGamesTab>(menu);
        NexusUIPlayerTeamButton[] buttons = laserGames.GetComponentsInChildren<NexusUIPlayerTeamButton>();
        // Team buttons are expected in the order Team_2, Team_1, Team_3, and only home's own
        // Team_1 is not clickable.
        Assert.Equal(new[] { EMultiplayerTeam.Team_2, EMultiplayerTeam.Team_1, EMultiplayerTeam.Team_3 }, buttons.Select(b => b.Data));
        Assert.Equal(new[] { true, false, true }, buttons.Select(b => b._button.interactable));
        Assert.False(menu._tabLaserGames.TabButton.interactable);
        NexusUIMatchTypeButton[] matches = laserGames.GetComponentsInChildren<NexusUIMatchTypeButton>();
        Assert.Equal(new[] { "Defend The Nexus", "Loot World" }, matches.Select(m => m.Data.DisplayName));
        // With this two-nexus setup only Loot World is offered; Defend The Nexus is disabled.
        Assert.Equal(new[] { false, true }, matches.Select(m => m._button.interactable));

        // Clicking the Rival entry with a null pointer event picks it as the nexus for the match.
        laserGames.GetComponentsInChildren<NexusUINexusListEntry>().Single(e => e._nexusName.text == "Rival")._mouseInteraction.OnPointerClick(null);
        MouseInteraction start = laserGames.GetComponentsInChildren<MouseInteraction>().Single(m => m.name == "Start Match");
        start.OnPointerDown(null);
        Run(1f);
        var progress = (Image)typeof(NexusUILaserGamesTab).GetField("_startMatchProgressBar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(laserGames);
        // One second of holding Start fills the bar to about 0.5, so the full hold is about two
        // seconds.
        Assert.Equal(0.5f, progress.fillAmount, 1);
        // Moving home's grid origin during the hold cancels it: the bar is hidden and no game
        // begins.
        home.Get().gridInfo.originGridCoord = new Vector3Int(2, 0, 0);
        Run(0.2f);
        Assert.False(progress.enabled);
        Assert.False(MultiplayerGameState.instance.IsInGame);

        // With the origin restored, a 2.3 s hold passes the two seconds and the game enters
        // Countdown; 5.2 s more and it is running with the HUD's active-game panel shown.
        home.Get().gridInfo.originGridCoord = Vector3Int.zero;
        start.OnPointerDown(null);
        Run(2.3f);
        Assert.Equal(MultiplayerGameState.EGameState.Countdown, MultiplayerGameState.instance.CurrentState);
        Run(5.2f);
        Assert.True(MultiplayerGameState.instance.IsGameRunning);
        Assert.True(Object.FindObjectOfType<MultiplayerGamesHUD>().m_activeGame.activeSelf);
        start.OnPointerUp(null);
        menu.OnClose();
        MultiplayerTests.EndGames();
    }

    /// <summary>
    /// Gives the host Team_2, creates the game with gameId locally, optionally has the host process
    /// a StartNewGame action from a joining client with the id as text, then runs 5.4 s; the
    /// callers expect the game to be running by then, past its countdown.
    /// </summary>
    static MultiplayerGameState StartGame(NetworkedPlayer host, int gameId, Mirror.NetworkConnectionToClient joining = null)
    {
        host.TeamAssignment = EMultiplayerTeam.Team_2;
        MultiplayerGameState game = MultiplayerGameState.instance;
        game.Local_TryCreateGame(gameId, out _);
        if (joining != null)
            NetworkLibrary.Host_ProcessAction(joining, new MultiplayerGameAction { GameActionId = (byte)EMultiplayerActionType.StartNewGame, GameActionData = gameId.ToString() });
        Run(5.4f);
        return game;
    }

    [Fact]
    public void TheCancelGameClickAsksForConfirmationOnlyOnANexusInTheRunningGame()
    {
        NetworkedPlayer host = Session.Start();
        MachineInstanceRef<NexusInstance> home = Nexus(0, "Home", EMultiplayerTeam.Team_2);
        MachineInstanceRef<NexusInstance> other = Nexus(10, "Other", EMultiplayerTeam.Team_1);
        // The host's current nexus is home, so home is the nexus taking part in the started game.
        host.currentNexusId = home.instanceId;
        StartGame(host, 801);

        NexusUI menu = Open(other);
        // Clicking the menu of Other, which is not in the game, opens no confirmation.
        menu._mouseInteraction.OnPointerClick(null);
        Assert.False(menu._gameConfirmationMenu.isVisible);
        menu.OnClose();
        menu = Open(home);
        // On home the same click shows the confirmation menu, typed as for an Active game.
        menu._mouseInteraction.OnPointerClick(null);
        Assert.True(menu._gameConfirmationMenu.isVisible);
        Assert.Equal(MultiplayerGameState.EGameState.Active, menu._gameConfirmationMenu._confirmationType);
        menu._gameConfirmationMenu.OnClose();
        menu.OnClose();
        MultiplayerTests.EndGames();
    }

    [Fact]
    public void AnotherPlayersNameShownRefreshesTheOpenNexusMenuAtOnce()
    {
        Session.Start();
        NexusUI menu = Open(Nexus(0, "Home", EMultiplayerTeam.None));
        Nexus(10, "Far", EMultiplayerTeam.None);
        var fastTravel = Tab<NexusUIFastTravelTab>(menu);
        // With only the local player in the session, Far is not listed.
        Assert.Empty(fastTravel.GetComponentsInChildren<NexusUITeleportTarget>());
        // Once Ann joins, the open list is expected to show Far without reopening the menu.
        Session.Join("Ann", out _);
        Assert.Equal(new[] { "Far" }, fastTravel.GetComponentsInChildren<NexusUITeleportTarget>().Select(e => e._nexusName.text));
        menu.OnClose();
        Session.End();
    }

    [Fact]
    public void TheGamesHudShowsTheRunningAsteroidsGameAndItsMatchOverScreen()
    {
        // Game id 801 is expected to run the asteroids logic, as the cast on the next lines
        // assumes.
        MultiplayerGameState game = StartGame(Session.Start(), 801);
        var hud = Object.FindObjectOfType<MultiplayerGamesHUD>();
        var logic = (MultiplayerGameLogicAsteroids)MultiplayerGameState.ActiveLogic;
        Assert.True(hud.m_activeGame.activeSelf);
        Assert.True(hud.m_asteroids.gameObject.activeSelf);
        Assert.False(hud.m_lootWorld.gameObject.activeSelf);
        Assert.Equal(logic.Score.ToString(), hud.m_asteroids.m_asteroidsScore.text);
        Assert.Equal("Wave " + logic.CurrentDisplayWave, hud.m_asteroids.m_asteroidsWaveName.text);

        // Shifts the recorded launch time 10 s into the past before the nexus loses 3 health;
        // within 0.5 s the game is expected to have Ended and the HUD to swap to the asteroids
        // match-over screen.
        NetworkingManager.GameLaunchInitializedRealTime -= 10f;
        logic.ChangeNexusHealth(-3);
        Run(0.5f);
        Assert.Equal(MultiplayerGameState.EGameState.Ended, game.CurrentState);
        Assert.False(hud.m_activeGame.activeSelf);
        Assert.False(hud.m_asteroids.gameObject.activeSelf);
        Assert.True(hud._matchOverInstance.gameObject.activeSelf);
        Assert.True(hud._matchOverInstance.m_matchEndAsteroids.activeSelf);
        // Children 1 to 5 of the stats parent are expected to be these rows in this order; child 0
        // is not checked.
        Assert.Equal(new[] { "Stat Row: Total Time:", "Stat Row: Your Points:", "Stat Row: Shots:", "Stat Row: Hits:", "Stat Row: Accuracy:" }, Enumerable.Range(1, 5).Select(i => hud._matchOverInstance.m_statsParent.GetChild(i).name));
        // Child 5 is the Accuracy row; no hits were made, so it reads 0%.
        Assert.Equal("0%", hud._matchOverInstance.m_statsParent.GetChild(5).GetComponent<GameSettingsUIItem>().m_settingsSlider.valueText.text);
        MultiplayerTests.EndGames();
    }

    [Fact]
    public void TheGamesHudShowsTheLootTeamsPointsTheLocalTeamAndHealthAndTheLootMatchOver()
    {
        NetworkedPlayer host = Session.Start();
        // Five Loot nexuses plus one Team_2 and one Team_4 nexus, all flagged for games.
        foreach ((int x, EMultiplayerTeam team) in new[] { (0, EMultiplayerTeam.Loot), (10, EMultiplayerTeam.Loot), (20, EMultiplayerTeam.Loot), (30, EMultiplayerTeam.Loot), (40, EMultiplayerTeam.Loot), (60, EMultiplayerTeam.Team_2), (70, EMultiplayerTeam.Team_4) })
            Nexus(x, "Nexus " + x, team).Get().NetworkAction_SetIsUsedForGames(true);
        NetworkedPlayer ann = Session.Join("Ann", out Mirror.NetworkConnectionToClient connection);
        // Ann requests the initial save data before the game starts and then joins it through
        // StartNewGame with id 802, which is expected to show the loot-world HUD.
        ann.RequestInitialSaveData(connection);
        MultiplayerGameState game = StartGame(host, 802, connection);
        var hud = Object.FindObjectOfType<MultiplayerGamesHUD>();
        LootWorldHUD loot = hud.m_lootWorld;
        Assert.True(loot.gameObject.activeSelf);
        Assert.False(hud.m_asteroids.gameObject.activeSelf);
        MultiplayerGameState.PlayerState local = game.GetLocalPlayerState();
        // Only the second team panel, index 1, marks the local team, which is the host's Team_2;
        // its score label is checked against the Team_2 score.
        Assert.Equal(new[] { false, true, false, false }, loot.m_uiTeams.Select(t => t.localPlayerTeamIndicator.activeSelf));
        Assert.Equal(game.GetTeamScores()[EMultiplayerTeam.Team_2].ToString(), loot.m_uiTeams[1].scoreLabel.text);
        Assert.Equal(local.Health.ToString(), loot.m_playerHealth.text);
        Assert.Equal(local.Shield.ToString(), loot.m_playerShield.text);

        NetworkingManager.GameLaunchInitializedRealTime -= 10f;
        // The host processes a RequestEndGame action with the data Victory, sent as if from its
        // own client connection.
        NetworkLibrary.Host_ProcessAction((Mirror.NetworkConnectionToClient)Mirror.NetworkClient.connection, new MultiplayerGameAction { GameActionId = (byte)EMultiplayerActionType.RequestEndGame, GameActionData = "Victory" });
        Run(0.2f);
        Assert.False(loot.gameObject.activeSelf);
        Assert.True(hud._matchOverInstance.m_matchEndLoot.activeSelf);
        Assert.False(hud._matchOverInstance.m_matchEndAsteroids.activeSelf);
        // In the loot match-over screen child 2 is the Team Points row.
        Assert.Equal("Stat Row: Team Points:", hud._matchOverInstance.m_statsParent.GetChild(2).name);
        MultiplayerTests.EndGames();
    }

    [Fact]
    public void AnotherPlayersPingShowsItsIndicatorOnThePingHudUntilItEndsAndGivesItsSlotBack()
    {
        Session.Start();
        NetworkedPlayer ann = Session.Join("Ann", out Mirror.NetworkConnectionToClient connection);
        var hud = Object.FindObjectOfType<MultiplayerPingHUD>();
        var target = new Vector3(3f, 0f, 12f);
        // Ann's connection sends a ping at (3, 0, 12) naming the target Ore.
        NetworkLibrary.Host_ProcessAction(connection, new PingAction { info = new PingInfo { shooterNetId = ann.netId, target = target, targetName = "Ore" } });

        PingIndicatorUI indicator = hud._indicatorContainer.GetComponentsInChildren<PingIndicatorUI>().Single();
        Assert.Equal("Ann", indicator._sourcePlayerNameText.text);
        // The target name is shown upper-cased, and the distance to the local player is shown with
        // one decimal and an M suffix.
        Assert.Equal("ORE", indicator._hitTargetNameText.text);
        Assert.Equal(Vector3.Distance(target, Player.instance.transform.position).ToString("F1") + "M", indicator._distanceText.text);
        Assert.Equal(1f, indicator._durationRemaining.value);
        // The ping takes one indicator slot from LaserPingTool's free list.
        Assert.Equal(LaserPingTool.MAX_PING_INDICATORS - 1, LaserPingTool._availableIndeces.Count);

        // After 10.2 s the indicator is gone and its slot is back in the free list.
        Run(10.2f);
        Assert.Empty(hud._indicatorContainer.GetComponentsInChildren<PingIndicatorUI>());
        Assert.Equal(LaserPingTool.MAX_PING_INDICATORS, LaserPingTool._availableIndeces.Count);
        Session.End();
    }
}
