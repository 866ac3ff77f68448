/*
 * Covers game rules and console commands against a running session or a NetworkTests host. It
 * tests music and audio commands, fragment scanning, nexus team changes and fast travel. It also
 * tests multi-place builds into the inventory, ore yield per voxel, game mode settings and
 * assembler filter changes. Several tests change static game data and put it back before
 * returning, so that they stay independent of run order.
 */
using System.Collections.Generic;
using System.Linq;
using CommandTerminal;
using FMOD.Studio;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Takes the first resource whose stack limit is at least 50, so the stacks of 3 to 6 used
    /// below fit in one slot.
    /// </summary>
    static readonly int Iron = GameData.instance.resources.AllContainedSOs.First(r => r.maxItemStack >= 50).UniqueId;

    [Fact]
    public void SongSkipRestartsTheMusicAndAudioEventPlaysThroughTheNetworkedNotificationSound()
    {
        Session.Start();
        EventInstance music = MusicManager.instance.musicEvent;
        // The music is stopped first, so the PLAYING state can only come from song_skip restarting
        // it.
        music.stop(STOP_MODE.IMMEDIATE);
        Terminal.Shell.RunCommand("song_skip");
        music.getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.PLAYING, state);

        // Clearing the buffer leaves only the audio_event log to compare; the logged name drops
        // the "event:/" prefix.
        Terminal.Buffer.Clear();
        Terminal.Shell.RunCommand("audio_event \"event:/SFX/Machine SFX/Power Loss\"");
        Assert.Equal(new[] { "Playing event named 'SFX/Machine SFX/Power Loss'" }, Terminal.Buffer.Logs.Select(l => l.message));
        Session.End();
    }

    [Fact]
    public void AScannedFragmentWithARewardShowsOnTheScannerAndReachesTheJukebox()
    {
        using var host = new NetworkTests.Host();
        // Asteroid 7 gets a cipher entry and a reward group for the fragment, and the scan lists
        // it, so both the scanner and the music manager record it.
        Asteroid asteroid = World.GetLocalAsteroid(7);
        asteroid.data.fragmentDataCipher["rules_fragment"] = 1;
        asteroid.data.cipherFragmentReward.Add(new Asteroid.RewardGroup { rewards = { new FragmentReward { fragmentID = "rules_fragment", unlockID = 3 } } });
        NetworkLibrary.NetworkAction(new ScanAction { info = new ScanInfo { lookup = new PropStreaming.InstanceLookup { asteroidIndex = 7, fragments = new List<string> { "rules_fragment" } } } });
        Assert.Contains("rules_fragment", GameUI._instance.Scanner.foundFragments);
        Assert.Contains("rules_fragment", MusicManager.instance.scannedFragments);
        // Clearing the asteroid list keeps this asteroid's changed data out of later tests.
        World.asteroids.Clear();
    }

    [Fact]
    public void ANexusRefusesATeamChangeDuringAGameAndNotifiesThePlayerItBelongsTo()
    {
        using var host = new NetworkTests.Host();
        NexusDefinition def = NexusDefinition.main;
        GenericMachineInstanceRef machine = host.machines.Build(def, 0, new Vector3Int(20, 0, 0));
        // The nexus is put on the host player's team and the player is spawned at it, so that
        // player is the one notified.
        machine.Get<NexusInstance>().team = host.player.TeamAssignment;
        def.SpawnPlayer(new NexusDefinition.TargetPlayer { ownerNetId = host.player.netId });
        MultiplayerGameState.instance.SetState(MultiplayerGameState.EGameState.Active);
        // Old messages are cleared so that only the refusal is compared below.
        HUDMessageManager.messages.Clear();

        machine.Get<NexusInstance>().NetworkAction_SetTeam(EMultiplayerTeam.Team_1);
        // The state is reset to None before asserting, so a failed assert still leaves no active
        // game behind.
        MultiplayerGameState.instance.SetState(MultiplayerGameState.EGameState.None);
        Assert.Equal(host.player.TeamAssignment, machine.Get<NexusInstance>().team);
        // The team is unchanged and exactly one message, the set-team-during-game error, was sent.
        Assert.Equal(new[] { NexusInstance.ERROR_SET_TEAM_DURING_GAME }, HUDMessageManager.messages);
        HUDMessageManager.messages.Clear();
    }

    [Fact]
    public void AMachineMultiPlacedIntoTheInventoryKeepsItsData()
    {
        using var host = new NetworkTests.Host();
        int assembler = MachineTests.Def("Assembler").UniqueId;
        string logistics = RuleSystem.KeyToGameRule[GameRuleType.IncreasedLogistics];
        // IncreasedLogistics is enabled only around the action and turned off right after, because
        // the enabled rules are shared state; the one Iron held pays the single cost entry.
        RuleSystem.instance.ActiveRules.enabledRules[logistics] = true;
        host.player.serverInventory.TryAddResourceOrQuantity(Iron, 1, out _);
        var info = new MultiPlaceBuildInfo { buildResourceID = assembler, putInInventory = true, allPositions = { new Vector3Int(24, 0, 0) } };
        info.allCosts[0] = new ResourceStack(Iron, 1);
        NetworkLibrary.NetworkAction(new MultiPlaceBuildAction { info = info });
        RuleSystem.instance.ActiveRules.enabledRules[logistics] = false;

        // With putInInventory set, the build becomes exactly one removed-machine entry that keeps
        // the assembler's resource ID and its grid origin (24, 0, 0).
        SaveState.BuildableSaveData kept = host.player.serverInventory.removedMachines.Single();
        Assert.Equal(assembler, kept.resId);
        Assert.Equal(new Vector3Int(24, 0, 0), kept.originGridCoord);
    }

    [Fact]
    public void AFastTravelRequestMovesThePlayerToTheTargetNexusOnlyWhenItsNexusHasCharge()
    {
        using var host = new NetworkTests.Host();
        NexusDefinition def = NexusDefinition.main;
        GenericMachineInstanceRef from = host.machines.Build(def, 0, new Vector3Int(30, 0, 0));
        GenericMachineInstanceRef to = host.machines.Build(def, 0, new Vector3Int(40, 0, 6));
        from.Get<NexusInstance>().team = host.player.TeamAssignment;
        def.SpawnPlayer(new NexusDefinition.TargetPlayer { ownerNetId = host.player.netId });
        // The expected position is the target nexus's spawn point.
        to.Get<NexusInstance>().GetSpawn(out Vector3 target, out _);
        var request = new NetworkedPlayer.TeleportRequestData { TeleportType = NetworkedPlayer.TeleportRequestData.ETeleportType.Machine, MachineNetId = to.instanceId };

        // The first request must not move the player, since the starting nexus has no charge.
        host.player.SendTeleportRequest(request);
        Assert.NotEqual(target, Player.instance.transform.position);

        // Once the starting nexus needs no charge, the same request moves the player to the target
        // spawn and makes the target the current nexus.
        from.Get<NexusInstance>().SetNoTeleportChargeRequired();
        host.player.SendTeleportRequest(request);
        Assert.Equal(target, Player.instance.transform.position);
        Assert.Equal(to.instanceId, host.player.currentNexusInstance.commonInfo.myMachineId);
    }

    /// <summary>
    /// Sends a single dig on the cell, with its x, y and z passed as i, j and k.
    /// </summary>
    static void Dig(Vector3Int cell)
    {
        NetworkLibrary.NetworkAction(new HitVoxelAction { info = new HitVoxelInfo { dig = new NetworkDigAction { i = cell.x, j = cell.y, k = cell.z } } });
    }

    [Fact]
    public void ANewGameMinesByItsModesOrePerVoxel()
    {
        using var host = new NetworkTests.Host();
        var cell = new Vector3Int(27, 3, 20);
        VoxelMaterial ore = GameData.voxelTypes[cell];
        Dig(cell);
        GameData.voxelTypes[cell] = ore;
        Assert.Equal(4, host.player.serverInventory.GetResourceAmount(Iron));
    }

    [Fact]
    public void AChangedGameModeSettingReachesTheVoxelsTheSmeltersAndTheHiddenCoreSlot()
    {
        using var host = new NetworkTests.Host();
        var cell = new Vector3Int(27, 3, 20);
        var core = new ResourceInfo { UniqueId = 9031, name = "Rules_Core", maxItemStack = 1, isCategoryInventory = true, isPackable = true, isRefinedResource = true };
        GameData.instance.resources.AllContainedSOs.Add(core);
        try
        {
            // Two digs on the same cell give 6, so each yields 3 and infinite ore keeps the voxel
            // minable; the smelter multiplier reaches the static BlastSmelterInstance value.
            Terminal.Shell.RunCommand("gms World_OrePerVoxel 3; gms World_InfiniteOre true; gms Machines_Smelter1SpeedMultiplier 2");
            Dig(cell);
            Dig(cell);
            Assert.Equal(6, host.player.serverInventory.GetResourceAmount(Iron));
            Assert.Equal(2f, BlastSmelterInstance.smelterSpeedMultiplier);

            // The added core resource has a stack limit of 1 yet holds 5, being a
            // category-inventory resource.
            Terminal.Shell.RunCommand("add Rules_Core 5");
            Assert.Equal(5, host.player.serverInventory.GetResourceAmount(9031));
        }
        finally
        {
            // The settings go back to default, and the static ore fields are also reset directly,
            // so a failed assert still restores them.
            Terminal.Shell.RunCommand("gms World_OrePerVoxel default; gms World_InfiniteOre default; gms Machines_Smelter1SpeedMultiplier default");
            GameData.instance.resources.AllContainedSOs.Remove(core);
            GameData.orePerVoxel = 1;
            GameData.infiniteOre = false;
        }
    }

    [Fact]
    public void ANewAssemblerFilterTakesBackTheSlotsItClearsAndThePlayersStacksOfThemAsToBeBuiltRows()
    {
        using var host = new NetworkTests.Host();
        var machine = MachineTests.Build<AssemblerInstance>("Assembler", 28);
        // Slot 1 of the assembler's first inventory holds 3 Iron and the player holds 5.
        machine.GetGenericRef().GetInventory(0).resources[1] = new ResourceStack(Iron, 3);
        host.player.serverInventory.TryAddResourceOrQuantity(Iron, 5, out _);
        var action = new ChangeFilterAction { info = new ChangeFilterInfo { machineID = machine.instanceId, machineType = MachineTypeEnum.Assembler, filterID = 703 } };
        NetworkLibrary.NetworkAction(action);

        // The filter change returns both stacks, the slot's 3 and the player's 5, in that order.
        Assert.Equal(new[] { (Iron, 3), (Iron, 5) }, action.info.items.Select(i => (i.resourceId, i.amount)));
        // The player-inventory changes put each stack in the to-be-built slot and remove it from
        // the player, giving quantities -3 and -5.
        Assert.All(action.GetPlayerInventoryChanges(), row => Assert.Equal(AssemblerResourceSlot.TO_BE_BUILT_SLOT, row.slotIndex));
        Assert.Equal(new[] { -3, -5 }, action.GetPlayerInventoryChanges().Select(row => row.quantity));
    }
}
