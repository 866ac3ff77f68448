/*
 * Drives the multiplayer layer through xUnit facts that cover game lifecycle, the Asteroids and
 * Loot modes, laser gun and ping input, nexus machines, lightning and console commands. Net sets
 * up a host and one joined remote player and exposes the shared MultiplayerGameState. The static
 * helpers advance simulated time in fixed steps, submit host-side actions as if sent from a
 * connection, build nexuses and run console commands. Facts that create a Net do so with using, so
 * its Dispose calls EndGames and clears static networking and game-logic state before the next
 * fact.
 */
using System;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
    /// <summary>
    /// Fixture for one host and one remote player. Field initializers run before the constructor
    /// body, so Host comes from Session.Start before Session.Join adds Remote, and Asteroids is the
    /// shared settings object fetched as game 801.
    /// </summary>
    sealed class Net : IDisposable
    {
        /// <summary>
        /// Connection the remote player joined through; the helpers pass it as the sender of
        /// actions that should count as coming from Remote.
        /// </summary>
        public readonly NetworkConnectionToClient RemoteConnection;
        public readonly NetworkedPlayer Host = Session.Start();
        public readonly NetworkedPlayer Remote;
        public readonly MultiplayerGameAsteroids Asteroids = (MultiplayerGameAsteroids)GameData.instance.GetGameInfo(801);

        public Net()
        {
            Remote = Session.Join("Remote", out RemoteConnection);
            // Remote asks for the initial save data over its own connection before any fact runs.
            Remote.RequestInitialSaveData(RemoteConnection);
        }

        /// <summary>
        /// Creates the game locally, then submits StartNewGame for the same id from the remote
        /// connection so both players join. Because of the &amp;&amp; short circuit, the remote
        /// join is only sent when local creation succeeds, and the result is true only if both
        /// steps succeed.
        /// </summary>
        public bool Create(int gameId) => Game.Local_TryCreateGame(gameId, out _) && Send(RemoteConnection, EMultiplayerActionType.StartNewGame, gameId.ToString());

        public MultiplayerGameState Game => MultiplayerGameState.instance;

        /// <summary>
        /// Advances the engine in 0.25 second frames until the total reaches seconds. For example,
        /// Run(5.5f) gives 22 frames and Run(0.25f) gives one. 0.25 is exact in binary floating
        /// point, so the counter does not drift and the frame count is predictable.
        /// </summary>
        public void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += 0.25f)
                Engine.Frame(0.25f);
        }

        public void Dispose() => EndGames();
    }

    /// <summary>
    /// Resets static state shared across facts: it ends the session, drops the manager's game
    /// state, clears the game and per-player tables, sets the launch time to -1 and nulls both
    /// logic references. Without this, a game started in one fact would still be running in the
    /// next.
    /// </summary>
    internal static void EndGames()
    {
        Session.End();
        NetworkingManager.Singleton._gameState = null;
        NetworkingManager.Games.Clear();
        NetworkingManager.PerPlayerGameState.Clear();
        NetworkingManager.GameLaunchInitializedRealTime = -1;
        MultiplayerGameState.RuntimeLogic = MultiplayerGameState.ActiveLogic = null;
    }

    /// <summary>
    /// Creates the game and waits 5.5 seconds, which the first fact shows is enough for ReadyingUp,
    /// the countdown and the launch, so callers get a running game.
    /// </summary>
    static void Start(Net net, int gameId)
    {
        net.Create(gameId);
        net.Run(5.5f);
    }

    /// <summary>
    /// Wraps a MultiplayerGameAction whose id is the enum value cast to byte and passes it to the
    /// host's action processing as if it came from sender. It returns whether the host accepted it.
    /// </summary>
    static bool Send(NetworkConnectionToClient sender, EMultiplayerActionType type, string data)
    {
        return NetworkLibrary.Host_ProcessAction(sender, new MultiplayerGameAction { GameActionId = (byte)type, GameActionData = data });
    }

    [Fact]
    public void AGameIsCreatedCountsDownFiveSecondsStartsWithAPointEachAndEndsInVictoryAfterTheFinalWave()
    {
        using var net = new Net();
        MultiplayerGameState game = net.Game;
        Assert.True(net.Create(801));
        // Right after creation the game waits in ReadyingUp; one 0.25 second frame later it is in
        // Countdown.
        Assert.Equal(MultiplayerGameState.EGameState.ReadyingUp, game.CurrentState);

        net.Run(0.25f);
        Assert.Equal(MultiplayerGameState.EGameState.Countdown, game.CurrentState);
        // After 18 more frames (4.5 seconds) the countdown reads 4. Another 0.75 seconds, or three
        // frames, starts the game, and each player starts with one point.
        net.Run(4.5f);
        Assert.True(game.TryGetCurrentCountdown(out float countdown) && countdown == 4f);
        net.Run(0.75f);
        Assert.True(NetworkingManager.GameIsRunning);
        Assert.All(game.RuntimeState.Players, p => Assert.Equal(1, p.Points));

        // Moves the launch time ten seconds into the past so the game counts as long started. Then
        // 45 seconds (180 frames) are enough for the Asteroids logic to reach GameOver with a
        // Victory result.
        NetworkingManager.GameLaunchInitializedRealTime -= 10f;
        net.Run(45f);
        Assert.Equal(MultiplayerGameLogicAsteroids.EState.GameOver, ((MultiplayerGameLogicAsteroids)MultiplayerGameState.ActiveLogic).CurrentState);
        Assert.True(MultiplayerGameState.ActiveLogic.CanEndGame(game, 0f, out MultiplayerGameState.EGameResult result, out _));
        Assert.Equal(MultiplayerGameState.EGameResult.Victory, result);
        Assert.Equal(MultiplayerGameState.EGameState.Ended, game.CurrentState);
        Assert.False(NetworkingManager.GameIsRunning);
    }

    [Fact]
    public void AGameJoinsItsPlayersRefusesLateJoinsAndEndsOnlyOnTheLeadersRequestTenSecondsAfterTheStart()
    {
        using var net = new Net();
        net.Game.Local_TryCreateGame(801, out _);
        // Local creation registers the host in the per-player table. The remote StartNewGame then
        // maps Remote to the same state object, and both players report being in game 801.
        Assert.Same(net.Game, NetworkingManager.PerPlayerGameState[net.Host.netId]);
        Assert.True(Send(net.RemoteConnection, EMultiplayerActionType.StartNewGame, "801"));
        Assert.Same(net.Game, NetworkingManager.PerPlayerGameState[net.Remote.netId]);
        Assert.Equal((true, 801, true, 801), (net.Host.inGame, net.Host.currentGameId, net.Remote.inGame, net.Remote.currentGameId));

        net.Run(5.5f);
        // Once the game is running, a late StartNewGame from Remote is refused. An end request
        // from the host's own client connection is also refused, because the launch time has not
        // yet been moved back ten seconds.
        Assert.False(Send(net.RemoteConnection, EMultiplayerActionType.StartNewGame, "801"));
        Assert.False(Send((NetworkConnectionToClient)NetworkClient.connection, EMultiplayerActionType.RequestEndGame, "Victory"));

        // With the launch ten seconds in the past and five points given to the host, Remote's end
        // requests are refused whatever the result text is, while the host's Victory request ends
        // the game and takes the host out of it.
        NetworkingManager.GameLaunchInitializedRealTime -= 10f;
        net.Game.GivePointsToPlayer(net.Host.netId, 5);
        Assert.False(Send(net.RemoteConnection, EMultiplayerActionType.RequestEndGame, "Victory"));
        Assert.False(Send(net.RemoteConnection, EMultiplayerActionType.RequestEndGame, "None"));
        MultiplayerGameState game = net.Game;
        Assert.True(Send((NetworkConnectionToClient)NetworkClient.connection, EMultiplayerActionType.RequestEndGame, "Victory"));
        Assert.Equal(MultiplayerGameState.EGameState.Ended, game.CurrentState);
        Assert.Equal(MultiplayerGameState.EGameResult.Victory, game.LastGameResult.Result);
        Assert.False(net.Host.inGame);
    }

    [Fact]
    public void AsteroidsSpawnInWavesAShotDestroysThoseWithinTwentyAndThreeHitsOnTheNexusEndTheGame()
    {
        using var net = new Net();
        MultiplayerGameAsteroids settings = net.Asteroids;
        // Random seeds make the two seeds differ, as the next assertion checks. The end of this
        // fact resets both seeds and the flag because the settings object is shared through
        // GameData.
        settings.UseRandomSeeds = true;
        Start(net, 801);
        var asteroids = (MultiplayerGameLogicAsteroids)MultiplayerGameState.ActiveLogic;
        Assert.NotEqual(settings.randomSeed, settings.wavesRandomSeed);
        Assert.Equal(MultiplayerGameLogicAsteroids.EState.BetweenWaves, asteroids.CurrentState);
        // The game starts between waves. Six seconds later a wave is running with three active
        // asteroids.
        net.Run(6f);
        Assert.Equal(MultiplayerGameLogicAsteroids.EState.InWave, asteroids.CurrentState);
        Assert.Equal(3, asteroids.Asteroids.Count(a => a.Active));

        // Puts every active asteroid at the origin and then moves the third one to x 100. A shot
        // landing at (0, 15, 0) is 15 from the origin and about 101 from the third asteroid, so
        // with the radius of twenty in the fact's name two are destroyed and one stays active. The
        // shot also counts as fired for the host.
        foreach (MultiplayerGameLogicAsteroids.AsteroidInstance a in asteroids.Asteroids.Where(a => a.Active))
            a.Instance.transform.position = Vector3.zero;
        asteroids.Asteroids[2].Instance.transform.position = new Vector3(100f, 0f, 0f);
        net.Game.OnPlayerShoot(new ShootInfo { shooterNetId = net.Host.netId, hitType = ShootInfo.EHitType.GameplayObject, target = new Vector3(0f, 15f, 0f) });
        Assert.Equal(1, asteroids.Asteroids.Count(a => a.Active));
        Assert.True(net.Game.TryGetPlayerStateById(net.Host.netId, out MultiplayerGameState.PlayerState shooter) && shooter.ShotsFired == 1);

        net.Run(2f);
        // Two seconds later three asteroids are active again. Each is placed at 0.89 of its
        // Position, and one more frame lets all three reach the nexus, which takes its health to 0
        // and ends the logic in GameOver.
        foreach (MultiplayerGameLogicAsteroids.AsteroidInstance a in asteroids.Asteroids.Where(a => a.Active))
            a.Instance.transform.position = a.Position * 0.89f;
        Assert.Equal(3, asteroids.Asteroids.Count(a => a.Active));
        net.Run(0.25f);
        Assert.Equal(0, asteroids.NexusHealth);
        Assert.Equal(MultiplayerGameLogicAsteroids.EState.GameOver, asteroids.CurrentState);
        // Round-trips the custom state string into a fresh logic object. The five removed
        // asteroids are the two shot earlier plus the three that hit the nexus.
        var copy = new MultiplayerGameLogicAsteroids(settings);
        copy.FromCustomGameStateData(asteroids.GetCustomGameStateData());
        Assert.Equal(MultiplayerGameLogicAsteroids.EState.GameOver, copy.CurrentState);
        Assert.Equal(5, copy._runtimeState.removedAsteroids.Count);
        settings.UseRandomSeeds = false;
        settings.randomSeed = settings.wavesRandomSeed = 0;
    }

    /// <summary>
    /// Equips the laser gun on the local player through a console-style give command and toolbar
    /// slot 1. It then places target ten units along the main camera's forward axis so that shots
    /// and pings from the camera hit it.
    /// </summary>
    sealed class Gun : IDisposable
    {
        public readonly LaserGun Laser = Player.instance.equipment.laserGun;

        public Gun(NetworkedPlayer target)
        {
            PlayerToolTests.Give("add Laser_Gun 1 true");
            HudTests.Press(RewiredConsts.Action.ToolbarSlot + 1);
            Transform aim = Camera.main.transform;
            target.transform.position = aim.position + aim.forward * 10f;
        }

        /// <summary>
        /// Destroys the server hatch the laser shot creates and clears the static reference, so the
        /// next fact does not find a hatch from this one.
        /// </summary>
        public void Dispose()
        {
            if (MultiplayerHatch.serverHatch != null)
                UnityEngine.Object.DestroyImmediate(MultiplayerHatch.serverHatch.gameObject);
            MultiplayerHatch.serverHatch = null;
        }
    }

    /// <summary>
    /// Presses action on Rewired player 0 for the given time and then releases it. The extra 0.02
    /// second frame lets the input system see the release before the caller checks state.
    /// </summary>
    static void Hold(string action, float seconds)
    {
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton(action, true);
        Session.Run(seconds);
        input.SetButton(action, false);
        Engine.Frame(0.02f);
    }

    [Fact]
    public void TheUseKeyFiresTheToolbarsLaserGunAtTheOtherPlayerLightsTheShotRepeatsAfterItsCooldownAndNotWhileLocked()
    {
        using var net = new Net();
        Start(net, 801);
        using var gun = new Gun(net.Remote);
        // Cycling the inventory switches the gun from ping to laser mode.
        HudTests.Press("CycleInventory");
        Assert.Equal(LaserGun.EToolState.Laser, gun.Laser.ToolState);
        Assert.True(gun.Laser.gun.isModeActive);

        // One press of Use fires at Remote. The shot unlocks the server hatch for the host,
        // records a hit on both sides, lights lights[1] half a unit in front of Remote along z and
        // puts the gun on cooldown.
        HudTests.Press(RewiredConsts.Action.Use);
        Assert.Same(net.Host, MultiplayerHatch.serverHatch.unlockedBy);
        Assert.True(net.Game.TryGetPlayerStateById(net.Host.netId, out MultiplayerGameState.PlayerState shooter) && shooter.ShotsHit == 1);
        Assert.True(net.Game.TryGetPlayerStateById(net.Remote.netId, out MultiplayerGameState.PlayerState target) && target.TimesHit == 1);
        Light[] lights = gun.Laser.ping.lightManager.lights;
        Assert.True(lights[1].enabled);
        Assert.Equal(net.Remote.transform.position.z - 0.5f, lights[1].transform.position.z, 3);
        Assert.Equal(LaserGunTool.EState.OnCooldown, gun.Laser.gun.State);

        // A hold during the cooldown fires nothing, so ShotsFired stays 1. A second hold after the
        // cooldown fires again. Half a second later the shot light is off.
        Hold(RewiredConsts.Action.Use, 0.2f);
        Assert.True(net.Game.TryGetPlayerStateById(net.Host.netId, out shooter) && shooter.ShotsFired == 1);
        Hold(RewiredConsts.Action.Use, 0.2f);
        Assert.True(net.Game.TryGetPlayerStateById(net.Host.netId, out shooter) && shooter.ShotsFired == 2);
        Session.Run(0.5f);
        Assert.False(lights[1].enabled);

        // A lock duration of 1 locks the gun on the next frame, and holding Use while locked
        // leaves ShotsFired at 2.
        gun.Laser.gun._lockDuration = 1f;
        Engine.Frame(0.02f);
        Hold(RewiredConsts.Action.Use, 0.2f);
        Assert.Equal(LaserGunTool.EState.Locked, gun.Laser.gun.State);
        Assert.True(net.Game.TryGetPlayerStateById(net.Host.netId, out shooter) && shooter.ShotsFired == 2);

        HudTests.Press("Reload");
        Assert.Equal(LaserGun.EToolState.Ping, gun.Laser.ToolState);
    }

    [Fact]
    public void TheUseKeyPingsFromTheLaserGunAndAnotherPlayersPingShowsAtItsTarget()
    {
        using var net = new Net();
        using var gun = new Gun(net.Remote);
        // Without a running game, Use in ping mode sends exactly one PingInfo to the remote
        // connection. Its target is half a unit in front of Remote along z, and no local ping
        // indicator is active.
        HudTests.Press(RewiredConsts.Action.Use);
        PingInfo sent = net.RemoteConnection.received.OfType<NetworkLibrary.InfoMessage>().Select(m => m.info).OfType<PingInfo>().Single();
        Assert.Equal((net.Host.netId, net.Remote.transform.position.z - 0.5f), (sent.shooterNetId, sent.target.z));
        Assert.DoesNotContain(LaserPingTool._pingInstances, p => p.active);

        // A ping that Remote sends through the host is shown as the single active indicator at its
        // target. Its owner is Remote and its name is in upper case ("Ore" becomes "ORE").
        Assert.True(NetworkLibrary.Host_ProcessAction(net.RemoteConnection, new PingAction { info = new PingInfo { target = new Vector3(5f, 0f, 5f), targetName = "Ore" } }));
        LaserPingTool.PingVFXInstance shown = LaserPingTool._pingInstances.Single(p => p.active);
        Assert.Equal((net.Remote.netId, new Vector3(5f, 0f, 5f), "ORE"), (shown.ownerNetId, shown.pingObject.VehicleRoot.position, shown.pingObject.nameText.text));
        Assert.True(shown.pingObject.isVisible);
        EndPings();
    }

    /// <summary>
    /// Collects every in-world ping and bezier ping simulator object into an array before
    /// destroying any of them. It then clears the static indicator array, which has
    /// MAX_PING_INDICATORS entries.
    /// </summary>
    static void EndPings()
    {
        foreach (var go in UnityEngine.Object.FindObjectsOfType<InWorldPing>().Select(p => p.gameObject).Concat(UnityEngine.Object.FindObjectsOfType<BakedBezierCurvePingSimulator>().Select(b => b.gameObject)).ToArray())
            UnityEngine.Object.DestroyImmediate(go);
        Array.Clear(LaserPingTool._pingInstances, 0, LaserPingTool.MAX_PING_INDICATORS);
    }

    [Fact]
    public void PingsOfTwoOtherPlayersBeyondTheirOneAtATimeAllShow()
    {
        using var net = new Net();
        Session.Join("Ann", out NetworkConnectionToClient ann);
        // Sends five pings, three from Remote and two from Ann, in mixed order. All five
        // indicators are expected to stay active.
        foreach (NetworkConnectionToClient sender in new[] { net.RemoteConnection, net.RemoteConnection, ann, ann, net.RemoteConnection })
            Assert.True(NetworkLibrary.Host_ProcessAction(sender, new PingAction { info = new PingInfo { target = new Vector3(5f, 0f, 5f), targetName = "Ore" } }));
        Assert.Equal(5, LaserPingTool._pingInstances.Count(p => p.active));
        EndPings();
    }

    [Fact]
    public void ThePingsLaserLightsShineWhileTheUseKeyIsHeldAndGoOutOnReleaseOrWhenTheGunIsPutAway()
    {
        using var net = new Net();
        using var gun = new Gun(net.Remote);
        Light[] lights = gun.Laser.ping.lightManager.lights;
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        // While Use is held in ping mode lights[0] is on. One frame after release every light is
        // off.
        input.SetButton(RewiredConsts.Action.Use, true);
        Session.Run(0.1f);
        Assert.True(lights[0].enabled);
        input.SetButton(RewiredConsts.Action.Use, false);
        Engine.Frame(0.02f);
        Assert.DoesNotContain(lights, l => l.enabled);

        input.SetButton(RewiredConsts.Action.Use, true);
        Session.Run(0.1f);
        // Switching to toolbar slot 2 while Use is still held also turns all the lights off, even
        // though the button has not been released yet.
        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 2);
        input.SetButton(RewiredConsts.Action.Use, false);
        Assert.DoesNotContain(lights, l => l.enabled);
    }

    /// <summary>
    /// Test conductor added to machines. Through IHittable it adds up the damage of every hit it
    /// receives, so the fact can read the total afterwards.
    /// </summary>
    sealed class Rod : MonoBehaviour, ILightningConductive, IHittable
    {
        public int damage;

        public void Hit(HitStruct hit) => damage += hit.damage;
    }

    [Fact]
    public void ALightningColumnWeighsItsDistanceFromTheLandmassMovesToAConductorAtItsEdgeAndDamagesMachinesDownToTheGround()
    {
        using var game = new MachineTests.Game();
        var column = new StrikeColumn { _topmostCoord = new Vector3Int(30, 10, 0) };

        // A column whose topmost coordinate has x 30 is expected to get a strike distance of 30
        // and a weight of 0.5 from the bounds 10 and 50. With no machines built, the damage point
        // is the topmost coordinate itself.
        column.CalculateWeight(10f, 50f);
        Assert.Equal(30, column.strikeDistance);
        Assert.Equal(0.5f, column.strikeWeight);
        Assert.Equal(column.topmostCoord, column.CalculateLightningDamage(3, 3));

        // Once generators with rods stand at (30, 10, 3) and (30, 0, 0), the damage point moves to
        // the conductor at the column's edge. Damaging downwards from the ground machine then
        // deals 12 to each rod.
        GenericMachineInstanceRef edge = MachineTests.Build("Power Generator", 30, 10, 3);
        GenericMachineInstanceRef ground = MachineTests.Build("Power Generator", 30, 0, 0);
        Rod edgeRod = edge.GetInstance().AddComponent<Rod>();
        Rod groundRod = ground.GetInstance().AddComponent<Rod>();
        Assert.Equal(new Vector3Int(30, 10, 3), column.CalculateLightningDamage(3, 3));

        column.DamageMachinesDownwards(ground);
        Assert.Equal(12, edgeRod.damage);
        Assert.Equal(12, groundRod.damage);
    }

    /// <summary>
    /// Builds a nexus at (x, 0, 0) through a build action enqueued from the remote connection, then
    /// reads back the machine id written into the build info. The ref local makes the team and
    /// games flags change the stored instance. Returns the new machine id.
    /// </summary>
    static uint Nexus(Net net, int x, EMultiplayerTeam team)
    {
        var info = new SimpleBuildInfo { machines = new[] { new NetworkBuildInfo.MachineData { resId = NexusDefinition.main.UniqueId, gridPosition = new Vector3Int(x, 0, 0) } } };
        NetworkLibrary.Host_Enqueue(net.RemoteConnection, new SimpleBuildAction { info = info });
        ref NexusInstance nexus = ref NetworkLibrary.GetGenericMachineInstance(info.machines[0].machineId).Get<NexusInstance>();
        nexus.NetworkAction_SetTeam(team);
        nexus.NetworkAction_SetIsUsedForGames(true);
        return info.machines[0].machineId;
    }

    [Fact]
    public void LootNeedsFiveLootAndABlueAndOrangeNexusTheOwningTeamGainsPointsAndAHitStealsThemWithAHudMessage()
    {
        using var net = new Net();
        var loot = (MultiplayerGameLoot)GameData.instance.GetGameInfo(802);
        NexusDefinition def = loot.NexusDefinition;
        // Adds four loot nexuses and one Team_2 nexus. With only four loot nexuses, creation fails
        // for lack of loot nexuses. A fifth makes it fail for lack of team nexuses, and a Team_4
        // nexus finally allows creation.
        uint[] lootNexuses = new uint[5];
        for (int i = 0; i < 4; i++)
            lootNexuses[i] = Nexus(net, i * 10, EMultiplayerTeam.Loot);
        uint blue = Nexus(net, 60, EMultiplayerTeam.Team_2);
        Assert.False(loot.CanCreateGame(out string error));
        Assert.Equal(loot.NotEnoughLootNexuses, error);
        lootNexuses[4] = Nexus(net, 40, EMultiplayerTeam.Loot);
        Assert.False(loot.CanCreateGame(out error));
        Assert.Equal(loot.NotEnoughTeamNexuses, error);
        uint orange = Nexus(net, 70, EMultiplayerTeam.Team_4);
        Assert.True(loot.CanCreateGame(out _));

        (net.Host.TeamAssignment, net.Remote.TeamAssignment) = (EMultiplayerTeam.Team_2, EMultiplayerTeam.Team_4);
        Start(net, 802);
        var logic = (MultiplayerGameLogicLoot)MultiplayerGameState.ActiveLogic;
        Assert.Equal(EMultiplayerTeam.Team_4, net.Game.RuntimeState.Players.Single(p => p.PlayerNetId == net.Remote.netId).Team);
        // A bounds box taken from loot nexus 1 is found inside that nexus when it is in the
        // candidate list, and not found when only nexus 2 is offered.
        Assert.True(logic.TryGetLootableNexusPlayerIsIn(def.instances[lootNexuses[1]].ToBounds(), lootNexuses, out GenericMachineInstanceRef found));
        Assert.Equal(lootNexuses[1], found.instanceId);
        Assert.False(logic.TryGetLootableNexusPlayerIsIn(def.instances[lootNexuses[1]].ToBounds(), new[] { lootNexuses[2] }, out _));

        // Custom state lists team points as name,value pairs separated by semicolons. A host
        // (Team_2, Blue) hit on Remote (Team_4, Orange) moves 200: Orange drops from 300 to 100,
        // Blue rises from 100 to 300, and one HUD message reports the theft.
        logic.FromCustomGameStateData("Blue,100;Orange,300");
        HUDMessageManager.messages.Clear();
        net.Game.OnPlayerShoot(new ShootInfo { shooterNetId = net.Host.netId, hitType = ShootInfo.EHitType.Player, hitData = net.Remote.netId.ToString() });
        Assert.Equal("Blue,300;Orange,100", logic.GetCustomGameStateData());
        Assert.EndsWith(" stole 200 from Remote", Assert.Single(HUDMessageManager.messages));
        HUDMessageManager.messages.Clear();

        // Taking the orange nexus out of games leaves Team_4 with 0 points half a second later.
        // Team_2 ends at 400, which is its 300 plus Orange's remaining 100.
        MachineManager.Instance.machineRefById[orange].Get<NexusInstance>().isUsedForGames = false;
        net.Run(0.5f);
        Assert.Equal(400f, net.Game.GetTeamPoints(EMultiplayerTeam.Team_2));
        Assert.Equal(0f, net.Game.GetTeamPoints(EMultiplayerTeam.Team_4));
    }

    /// <summary>
    /// Runs one console command on a cleared buffer and returns the logged lines with the green
    /// color tags stripped, so facts can compare plain text.
    /// </summary>
    static string[] Console(string line)
    {
        CommandTerminal.Terminal.Buffer.Clear();
        CommandTerminal.Terminal.Shell.RunCommand(line);
        return CommandTerminal.Terminal.Buffer.Logs.Select(l => l.message.Replace("[color=#1DB01A]", "").Replace("[/color]", "")).ToArray();
    }

    [Fact]
    public void TheConsoleListsTheGameNexusesByTeamStartsAGameByItsIndexPrintsItAndEndsIt()
    {
        using var net = new Net();
        uint blue = Nexus(net, 20, EMultiplayerTeam.Team_2);
        uint red = Nexus(net, 10, EMultiplayerTeam.Team_1);
        // mp_list_nexuses groups nexuses by team, listing Team_1 (red) before Team_2 (blue).
        // mp_debuggame lists them in build order, blue first.
        Assert.Equal(new[] { "Showing all currently active nexus points in game", "Attacking Team B - RED (Pink)", $"ID: {red}, Position: (10.00, 0.00, 0.00)", "Defender Team A - BLUE (Cyan)", $"ID: {blue}, Position: (20.00, 0.00, 0.00)" }, Console("mp_list_nexuses"));
        Assert.Equal(new[] { $"ID: {blue}, Team: Team_2, Position: (20.00, 0.00, 0.00)", $"ID: {red}, Team: Team_1, Position: (10.00, 0.00, 0.00)" }, Console("mp_debuggame"));

        // mp_start takes an index into the game list, not a game id, so "801" fails and "0" starts
        // Asteroids. Ending a game that has not launched leaves it TimedOut.
        Assert.StartsWith("Unable to start multiplayer game with ID of \"801\"", Console("mp_start 801").Single());
        Assert.Equal("Started multiplayer game [Asteroids] (Defend The Nexus)", Console("mp_start 0").Last());
        Assert.Equal(new[] { "Active Game: ActiveGameType_DefendTheNexus", "Is in Lobby: False", "Time: 0/0" }, Console("mp_print"));
        Console("mp_end");
        Assert.Equal(MultiplayerGameState.EGameState.TimedOut, net.Game.CurrentState);

        Start(net, 801);
        MultiplayerGameState game = net.Game;
        // After a launch, mp_end does nothing within the first ten seconds. Once the launch time
        // is moved back, it cancels the match and takes the host out of the game.
        Console("mp_end");
        Assert.Equal(MultiplayerGameState.EGameState.Active, game.CurrentState);
        NetworkingManager.GameLaunchInitializedRealTime -= 10f;
        Console("mp_end");
        Assert.Equal(MultiplayerGameState.EGameResult.PlayerCancelledMatch, game.LastGameResult.Result);
        Assert.False(net.Host.inGame);
    }

    [Fact]
    public void ALootGameStartedOnTheConsoleWaitsForASecondReadyPlayerThenCountsDownAndRunsWithoutTeamNexuses()
    {
        using var net = new Net();
        // A Loot game started by name stays in ReadyingUp with only the host. Remote's
        // StartNewGame lets it count down and run, and with no team nexuses the state string has
        // empty values for both teams.
        Assert.Equal("Started multiplayer game [Loot] (Loot World)", Console("mp_start Loot World").Last());
        net.Run(1f);
        Assert.Equal(MultiplayerGameState.EGameState.ReadyingUp, net.Game.CurrentState);

        Assert.True(Send(net.RemoteConnection, EMultiplayerActionType.StartNewGame, "802"));
        net.Run(5.5f);
        Assert.True(NetworkingManager.GameIsRunning);
        Assert.Equal("Blue,;Orange,", MultiplayerGameState.ActiveLogic.GetCustomGameStateData());
    }

    [Fact]
    public void ANexusBuiltByAnotherPlayerTeleportsOnItsChargeTakesSettingsUnlessProtectedOrInAGameAndSavesThem()
    {
        using var net = new Net();
        uint id = Nexus(net, 0, EMultiplayerTeam.Team_2);
        ref NexusInstance nexus = ref MachineManager.Instance.machineRefById[id].Get<NexusInstance>();
        // Three units in the first inventory slot give a charge of 1.5. One teleport uses two
        // units and leaves one, which is not enough for a second teleport.
        nexus.commonInfo.resourceInventories[0].resources[0] = new ResourceStack { resourceId = 5, amount = 3 };

        Assert.Equal(1.5f, nexus.GetAvailableCharge());
        Assert.True(nexus.TryUseTeleportCharge());
        Assert.Equal(1, nexus.commonInfo.resourceInventories[0].resources[0].amount);
        Assert.False(nexus.TryUseTeleportCharge());

        nexus.NetworkAction_SetName("Home");
        Assert.Equal(EMultiplayerTeam.Team_2, nexus.team);
        Assert.Equal("Home", nexus.displayName);
        Assert.True(nexus.isUsedForGames);

        // A team change is ignored while the nexus is protected, and also while a game exists on
        // the host.
        nexus.commonInfo.IsProtected = true;
        nexus.NetworkAction_SetTeam(EMultiplayerTeam.Team_4);
        Assert.Equal(EMultiplayerTeam.Team_2, nexus.team);
        nexus.commonInfo.IsProtected = false;
        net.Game.Local_TryCreateGame(801, out _);
        nexus.NetworkAction_SetTeam(EMultiplayerTeam.Team_4);
        Assert.Equal(EMultiplayerTeam.Team_2, nexus.team);

        // Saving through the nexus definition and loading into a new instance keeps the team, name
        // and games flag.
        var save = new SaveState.BuildableSaveData();
        nexus.myDef.SaveStateData(ref nexus, ref save);
        var loaded = new NexusInstance();
        nexus.myDef.LoadStateData(ref loaded, in save);
        Assert.Equal(EMultiplayerTeam.Team_2, loaded.team);
        Assert.Equal("Home", loaded.displayName);
        Assert.True(loaded.isUsedForGames);
    }

    [Fact]
    public void PointsStayWithinZeroAnd999LootPlayersShareATeamAndAPlayerHitRecentlyHasTheCooldownDoubled()
    {
        using var net = new Net();
        Start(net, 801);
        MultiplayerGameState game = net.Game;
        // Points are clamped to the range 0 to 999: giving 2000 leaves 999, and taking -5000 still
        // ends at 0.
        game.GivePointsToPlayer(net.Host.netId, 2000);
        Assert.True(game.TryGetPlayerStateById(net.Host.netId, out MultiplayerGameState.PlayerState host) && host.Points == 999);
        game.TakePointsFromPlayer(net.Host.netId, -5000);
        Assert.True(game.TryGetPlayerStateById(net.Host.netId, out host) && host.Points == 0);

        // In Asteroids both players share a team and Remote is not an enemy. An unknown net id
        // such as 999 shares no team with the host.
        Assert.True(game.ArePlayersInTheSameTeam(net.Host, net.Remote));
        Assert.False(game.ArePlayersInTheSameTeam(net.Host.netId, 999));
        Assert.False(game.IsEnemyOfLocalPlayer(net.Remote));

        Assert.Equal(1f, game.GetCurrentLaserGunCooldownMultiplier());
        // A hit on the host doubles the laser cooldown multiplier, and 2.25 seconds (nine frames)
        // later it is back to 1.
        game.OnPlayerShoot(new ShootInfo { shooterNetId = net.Remote.netId, hitType = ShootInfo.EHitType.Player, hitData = net.Host.netId.ToString() });
        Assert.Equal(2f, game.GetCurrentLaserGunCooldownMultiplier());
        net.Run(2.25f);
        Assert.Equal(1f, game.GetCurrentLaserGunCooldownMultiplier());
    }

    [Fact]
    public void ACancelledGameSendsItsPlayerHomeEvenInTheCountdownAndAGameLostAloneEndsInDefeat()
    {
        using var net = new Net();
        MultiplayerGameState game = net.Game;
        game.Local_TryCreateGame(801, out _);
        // Cancelling in ReadyingUp times the game out and sends the host home at once. Cancelling
        // during the countdown also keeps the game from launching after the countdown would have
        // finished.
        game.Host_CancelGame();
        Assert.Equal(MultiplayerGameState.EGameState.TimedOut, game.CurrentState);
        Assert.False(net.Host.inGame);

        game.Local_TryCreateGame(801, out _);
        net.Run(0.25f);
        Assert.Equal(MultiplayerGameState.EGameState.Countdown, game.CurrentState);
        game.Host_CancelGame();
        net.Run(5.5f);
        Assert.Equal(MultiplayerGameState.EGameState.TimedOut, game.CurrentState);
        Assert.False(NetworkingManager.GameIsRunning);

        game.Local_TryCreateGame(801, out _);
        net.Run(5.5f);
        // Three points of nexus damage in a running game end it in Defeat within half a second.
        NetworkingManager.GameLaunchInitializedRealTime -= 10f;
        ((MultiplayerGameLogicAsteroids)MultiplayerGameState.ActiveLogic).ChangeNexusHealth(-3);
        net.Run(0.5f);
        Assert.True(MultiplayerGameState.ActiveLogic.CanEndGame(game, 0f, out MultiplayerGameState.EGameResult result, out _));
        Assert.Equal(MultiplayerGameState.EGameResult.Defeat, result);
        Assert.Equal(MultiplayerGameState.EGameState.Ended, game.CurrentState);
    }
}
