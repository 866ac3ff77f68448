/*
 * Checks the host-side network action pipeline. Each test starts a hosted session through Host,
 * sends actions with NetworkLibrary.NetworkAction, and checks the world, the inventories, the
 * pending-action table, and the host's console reply of "reported a success" or "reported a
 * failure". Predicted actions are applied at once and rolled back on rejection, and the save is
 * streamed to a joining player in chunks. Machines are built through MachineTests, and failures
 * are read from console output captured by Captured.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    /// <summary>
    /// Starts a hosted session on creation and tears it down on Dispose, so each test uses it in a
    /// using declaration.
    /// </summary>
    internal sealed class Host : IDisposable
    {
        public readonly NetworkedPlayer player = Session.Start();
        public readonly MachineManager machines = MachineManager.Instance;

        public NetworkedPlayer Join(string name, out NetworkConnectionToClient connection) => Session.Join(name, out connection);

        public void Dispose()
        {
            // Team entries are removed for every id still in the server's spawned table before
            // Session.End runs, so team assignments do not carry over to the next test.
            foreach (uint netId in NetworkServer.spawned.Keys)
            {
                MultiplayerPlayerList.teamsByNetId.Remove(netId);
            }
            Session.End();
        }
    }

    /// <summary>
    /// Picks the first resource that stacks to at least 50, so amounts up to 30 fit in one slot. It
    /// is evaluated when the class is first used, so game data must already be loaded.
    /// </summary>
    static readonly int Iron = GameData.instance.resources.AllContainedSOs.First(r => r.maxItemStack >= 50).UniqueId;

    /// <summary>
    /// Redirects Console.Out into a buffer while the action runs and returns everything written.
    /// The finally block puts the previous writer back even if the action throws.
    /// </summary>
    internal static string Captured(Action act)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void TheRegistryNamesEachKindsActionAndInfoAndTheDispatcherStampsThem()
    {
        using var host = new Host();
        Assert.Equal(typeof(PingAction), NetworkAction.NetworkActionType.Ping.GetActionType());
        Assert.Equal(typeof(PingInfo), NetworkAction.NetworkActionType.Ping.GetInfoType());

        host.Join("Remote", out NetworkConnectionToClient remote);
        Assert.Equal(new[] { 600 }, Assert.IsType<QuestStatusInfo>(Assert.IsType<NetworkLibrary.InfoMessage>(Assert.Single(remote.received)).info).questIDs);
        remote.received.Clear();
        var cheat = new CheatAction { info = new CheatInfo() };
        NetworkLibrary.NetworkAction(cheat);
        // The same info instance is sent to the remote, after the dispatcher has filled in its
        // type, its id, and the sender's net id and display name.
        Assert.Same(cheat.info, Assert.IsType<NetworkLibrary.InfoMessage>(Assert.Single(remote.received)).info);
        Assert.Equal(NetworkAction.NetworkActionType.Cheat, cheat.actionType);
        Assert.Equal(cheat.actionID, cheat.info.actionID);
        Assert.Equal(host.player.netId, cheat.info.senderNetId);
        Assert.Equal(Steamworks.SteamClient.Name, cheat.info.senderDisplayNameRichText);
        Assert.Empty(host.player.pendingActions);
        // Actions compare equal by action id alone.
        Assert.True(cheat.Equals(new CheatAction { actionID = cheat.actionID }));
        Assert.False(cheat.Equals(new CheatAction { actionID = "other" }));
        Assert.Equal("NETWORK ACTION :: c: CheatAction, a:" + cheat.actionID, cheat.ToString());
    }

    [Fact]
    public void ARejectedActionChangesNothingAndReportsFailure()
    {
        using var host = new Host();
        var machine = Assembler(host, 0);
        Input(machine).resources[1] = new ResourceStack(Iron, 3);
        // Slot index 5 is out of range for this inventory, so the host rejects the action.
        var sort = new SortInventoryAction { info = new SortInventoryInfo { machineID = machine.instanceId, inventoryIndex = 5 } };
        string log = Captured(() => NetworkLibrary.NetworkAction(sort));
        Assert.Contains("Host process response - " + sort.actionID + " reported a failure", log);
        // The rejection changes nothing: the stack stays at 3, and nothing is left pending or
        // queued.
        Assert.Equal(3, Input(machine).resources[1].amount);
        Assert.Empty(host.player.pendingActions);
        Assert.Empty(NetworkLibrary.hostQueue);
    }

    [Fact]
    public void JoiningPlayerGetsTheSaveInChunksAndLoadsItsInventory()
    {
        using var host = new Host();
        string name = Game.main_player.playerName;
        host.player.serverInventory.TryAddResourceOrQuantity(Iron, 30, out _);
        var random = new System.Random(9);
        // A 12000-letter name, drawn from a fixed seed, makes the serialized save between 8193 and
        // 12288 bytes. That means exactly three 4096-byte chunks.
        Game.main_player.playerName = new string(Enumerable.Range(0, 12000).Select(_ => (char)('a' + random.Next(26))).ToArray());
        int length = SaveState.SerializeObject(host.player.LoadOrCreateSaveFile()).Length;
        Assert.InRange(length, 8193, 12288);
        try
        {
            // The first chunk arrives at once (4096 bytes). Each frame adds one more: 8192 after
            // the first frame, and the third chunk completes the save, which is loaded and clears
            // the buffer.
            host.player.RequestInitialSaveData();
            Assert.Equal(4096, host.player.serverInventory.loadSaveBuffer.Length);
            // The inventory is emptied first, so the 30 units found later can only come from the
            // loaded save.
            host.player.serverInventory.RemoveAll();
            Engine.Frame(0.02f);
            Assert.Equal(8192, host.player.serverInventory.loadSaveBuffer.Length);
            Engine.Frame(0.02f);
            Assert.Empty(host.player.serverInventory.loadSaveBuffer);
            Assert.Equal(30, host.player.serverInventory.GetResourceAmount(Iron));
        }
        finally
        {
            // The real name is put back even if an assert fails.
            Game.main_player.playerName = name;
        }
    }

    [Fact]
    public void ToolAndToolbarIndexReplicateAndThePreferredTeamReachesTheHost()
    {
        using var host = new Host();
        EMultiplayerTeam preferred = MultiplayerPlayerList.GetPreferredMultiplayerTeam;
        host.player.UpdateEquipment(Iron, Vector3.one, 2);
        host.player.UpdateToolbarIndex(3);
        // One frame is needed for the tool and toolbar values to replicate.
        Engine.Frame(0.02f);
        Assert.Equal(Iron, host.player.toolID);
        Assert.Equal(Vector3.one, host.player.toolTargetPos);
        Assert.Equal(2, host.player.toolUsageStatus);
        Assert.Equal(3, host.player.toolbarSettings.selectedIndex);

        host.player.SetPreferredMultiplayerTeam(EMultiplayerTeam.Team_2);
        Assert.Equal(EMultiplayerTeam.Team_2, MultiplayerPlayerList.GetPreferredMultiplayerTeam);
        Assert.Equal(EMultiplayerTeam.Team_2, host.player.preferredMultiplayerTeam);
        // The static preference is shared, so its old value is put back.
        MultiplayerPlayerList.GetPreferredMultiplayerTeam = preferred;
    }

    [Fact]
    public void RemoteAvatarShowsItsNameTagPaletteAndInvulnerability()
    {
        using var host = new Host();
        NetworkedPlayer remote = host.Join("Remote", out NetworkConnectionToClient connection);
        NetworkedThirdPerson avatar = remote.display;
        Assert.Same(avatar, NetworkLibrary.playerVisuals[remote.netId]);
        Assert.Equal("Remote", avatar.nameDisplay.text);
        host.player.display.displayNameRaw = "Me";
        Engine.Frame(0.02f);
        // The host's own tag gets a rich-text "Host" line above the name.
        Assert.Equal("<cspace=0.2em><color=#B3FF73>Host</color></cspace>\nMe", host.player.display.nameDisplay.text);

        avatar.transform.Find("mapIndicator").gameObject.AddComponent<SpriteRenderer>();
        // With PlayerColorPalette.Red, the name plate takes the second palette entry, which is
        // red; the first entry is the default.
        avatar.colors = new List<PlayerColorPaletteData> { new PlayerColorPaletteData(), new PlayerColorPaletteData { namePlateColorNew = Color.red } };
        avatar.networkColor = PlayerColorPalette.Red;
        Engine.Frame(0.02f);
        Assert.Equal(Color.red, avatar.nameDisplay.color);

        avatar.SetInvulnerableState(true);
        Assert.True(avatar.cachedIsInvulnerable);
    }

    static MachineInstanceRef<AssemblerInstance> Assembler(Host host, int x)
    {
        return MachineTests.Build<AssemblerInstance>("Assembler", x);
    }

    static Inventory Input(MachineInstanceRef<AssemblerInstance> machine) => machine.GetGenericRef().GetInventory(0);

    /// <summary>
    /// Assembler builds an assembler at x through MachineTests, and Input returns its first
    /// inventory.
    /// </summary>
    [Fact]
    public void AFailedPredictionRollsBackOnlyTheSlotsNoOtherPendingActionTouches()
    {
        using var host = new Host();
        var machine = Assembler(host, 0);
        Input(machine).resources[0] = new ResourceStack(Iron, 7);
        // Builds a machine action that exchanges the given amount of Iron with slot 0.
        NetworkAction.MachineAction Put(int amount) => new ExchangeMachineAction
        {
            machineId = machine.instanceId,
            slotDeltas = { new NetworkInventorySlot(Iron, amount) { slotIndex = 0 } },
            info = new ExchangeMachineInfo { machineId = machine.instanceId }
        };

        NetworkLibrary.NetworkAction(Put(2));
        // The prediction is applied at once: 7 becomes 5.
        Assert.Equal(5, Input(machine).resources[0].amount);

        host.player.pendingActions["other"] = Put(1);
        NetworkAction.MachineAction rejected = Put(2);
        rejected.actionID = "rejected";
        host.player.pendingActions["rejected"] = rejected;
        // Rejecting "rejected" leaves the slot at 5, because "other" still touches slot 0; only
        // the rejected entry is removed.
        host.player.ClearPendingAction("rejected", false);
        Assert.Equal(5, Input(machine).resources[0].amount);
        Assert.Equal(new[] { "other" }, host.player.pendingActions.Keys);

        host.player.serverInventory.TryAddResourceOrQuantity(Iron, 9, out _);
        host.player.serverCrafting.fabricationGrid.Add(new NetworkInventorySlot(-1, 0));
        var craft = new CraftAction { actionID = "craft" };
        craft.previousSlots.Add(new NetworkInventorySlot(Iron, 9));
        craft.resultSlots.Add(new NetworkInventorySlot(Iron, 6));
        craft.resultSlots.Add(new NetworkInventorySlot(Iron, 3) { inventoryIndex = 1 });
        // "other" is removed so that no other pending action shares slots with the craft.
        host.player.pendingActions.Remove("other");
        // Adding the craft applies its results: 6 in the inventory and 3 in the fabrication grid
        // slot (inventory index 1).
        host.player.AddPendingAction(craft);
        Assert.Equal(6, host.player.serverInventory.GetResourceAmount(Iron));
        Assert.Equal(3, host.player.serverCrafting.fabricationGrid[0].quantity);
        // Rejecting the craft restores the previous slot of 9 and clears the predicted inventory.
        host.player.ClearPendingAction("craft", false);
        Assert.Equal(9, host.player.serverInventory.GetResourceAmount(Iron));
        Assert.Empty(host.player.pendingPlayerInventory);
    }

    [Fact]
    public void TheExchangeActionPutsIntoAMachinesSlotOnlyWhatTheMachineTakesThere()
    {
        using var host = new Host();
        GenericMachineInstanceRef generator = MachineTests.Build("Fuel Generator", 0);
        host.player.serverInventory.TryAddResourceOrQuantity(Iron, 5, out _);
        host.player.serverInventory.TryAddResourceOrQuantity(4, 5, out _);
        ExchangeMachineAction Put(int resId) => new ExchangeMachineAction { info = new ExchangeMachineInfo { machineId = generator.instanceId, resId = resId, quantity = 2 } };

        // The generator's slot does not take Iron, so the exchange fails and the 5 Iron stay in
        // the inventory.
        Assert.Contains("reported a failure", Captured(() => NetworkLibrary.NetworkAction(Put(Iron))));
        NetworkLibrary.NetworkAction(Put(4));
        // Resource 4 is accepted, so 2 of it land in slot 0.
        Assert.Equal(new ResourceStack(4, 2), generator.GetInventory(0).resources[0]);
        Assert.Equal(5, host.player.serverInventory.GetResourceAmount(Iron));
    }

    [Fact]
    public void InventoryActionsSortTakeAllSetTheFilterAndRepair()
    {
        using var host = new Host();
        var machine = Assembler(host, 0);
        Inventory input = Input(machine);
        input.resources[1] = new ResourceStack(Iron, 3);
        // Sorting moves the stack from slot 1 down to slot 0.
        NetworkLibrary.NetworkAction(new SortInventoryAction { info = new SortInventoryInfo { machineID = machine.instanceId } });
        Assert.Equal(new ResourceStack(Iron, 3).amount, input.resources[0].amount);
        Assert.True(input.resources[1].isEmpty);

        // Take-all empties the machine into the player's inventory, which then holds the 3 units.
        NetworkLibrary.NetworkAction(new TakeAllAction { info = new TakeAllInfo { machineIDs = new[] { machine.instanceId } } });
        Assert.True(input.resources[0].isEmpty);
        Assert.Equal(3, host.player.serverInventory.GetResourceAmount(Iron));

        ChangeFilterAction.SendSetFilterNetworkAction(machine.GetGenericRef(), 702);
        Assert.Equal(702, machine.Get().targetRecipe.recipeId);

        machine.GetGenericRef().GetCommonInfo().isOn = false;
        NetworkLibrary.NetworkAction(new RepairAction { info = new RepairInfo { machineID = machine.instanceId } });
        Assert.True(machine.GetGenericRef().GetCommonInfo().isOn);
    }

    [Fact]
    public void AMemoryCellGrowsFromItsStartLimitButNotBelowIt()
    {
        using var host = new Host();
        GenericMachineInstanceRef cell = MachineTests.Build("Memory Tree", 0);
        // Gives the player START_STORAGE_LIMIT units of the research core cost.
        host.player.serverInventory.TryAddResourceOrQuantity(ResearchCoreConfig.Cost, MemoryCell.START_STORAGE_LIMIT, out _);
        string Resize(int limit) => Captured(() => NetworkLibrary.NetworkAction(new ResizeStorageLimitAction { info = new ResizeStorageLimitInfo { machineID = cell.instanceId, targetLimit = limit } }));
        // A target below the starting limit fails, and a target equal to it succeeds.
        Assert.Contains("reported a failure", Resize(MemoryCell.START_STORAGE_LIMIT - 1));
        Assert.Contains("reported a success", Resize(MemoryCell.START_STORAGE_LIMIT));
        Resize(MemoryCell.START_STORAGE_LIMIT + 1);
        Assert.Equal(MemoryCell.START_STORAGE_LIMIT + 1, ((MemoryCell)cell).storage.limit);
        Assert.Equal(0, host.player.serverInventory.GetResourceAmount(ResearchCoreConfig.Cost));
    }

    [Fact]
    public void MachineActionsRotateSwapAnOwnedVariantAndActivate()
    {
        using var host = new Host();
        var machine = Assembler(host, 0);
        NetworkLibrary.NetworkAction(new RotateMachineAction { info = new RotateMachineInfo { machineID = machine.instanceId, targetYaw = 90 } });
        Assert.Equal(90, machine.GetGenericRef().GetGridInfo().yawRotation);

        machine.GetGenericRef().GetBuilderInfo().hasVariations = true;
        // Variant 2 needs a scan of unlock 78, which the player has not met. Variant 1 has no such
        // requirement.
        machine.GetGenericRef().GetBuilderInfo().variationData = new[] { new BuilderInfo.VariationData(), new BuilderInfo.VariationData(), new BuilderInfo.VariationData { requireScan = true, requiredUnlock = new Unlock { UniqueId = 78 } } };
        NetworkLibrary.NetworkAction(new SwapVariantAction { info = new SwapVariantInfo { machineID = machine.instanceId, variantIndex = 1 } });
        Assert.Equal(1, machine.GetGenericRef().GetGridInfo().variationIndex);
        NetworkLibrary.NetworkAction(new SwapVariantAction { info = new SwapVariantInfo { machineID = machine.instanceId, variantIndex = 2 } });
        // The locked variant is refused, so the index stays at 1.
        Assert.Equal(1, machine.GetGenericRef().GetGridInfo().variationIndex);

        machine.GetGenericRef().GetCommonInfo().isOn = false;
        NetworkLibrary.NetworkAction(new ActivateMachineAction { info = new ActivateMachineInfo { machineId = machine.instanceId } });
        Assert.True(machine.GetGenericRef().GetCommonInfo().isOn);
    }

    [Fact]
    public void BuildActionsPlaceThroughTheManagerChargeTheCostSetTheRecipeAndKeepTheirRules()
    {
        using var host = new Host();
        int assembler = MachineTests.Def("Assembler").UniqueId;
        host.player.serverInventory.TryAddResourceOrQuantity(Iron, 10, out _);
        var build = new SimpleBuildAction
        {
            resourceCostID = Iron,
            resourceCostAmount = 4,
            info = new SimpleBuildInfo { machines = new[] { new NetworkBuildInfo.MachineData { resId = assembler, gridPosition = new Vector3Int(4, 0, 0) } } }
        };
        // The build charges 4 of the 10 Iron and writes the new machine's id back into the info.
        NetworkLibrary.NetworkAction(build);
        uint id = build.info.machines[0].machineId;
        Assert.NotEqual(0u, id);
        Assert.True(host.machines.TryGetMachineRef(id, out GenericMachineInstanceRef built));
        Assert.Equal(new Vector3Int(4, 0, 0), built.GetGridInfo().originGridCoord);
        Assert.Equal(6, host.player.serverInventory.GetResourceAmount(Iron));

        var withRecipe = new BuildWithRecipeInfo { recipe = 702, machines = new[] { new NetworkBuildInfo.MachineData { resId = assembler, gridPosition = new Vector3Int(8, 0, 0) } } };
        NetworkLibrary.NetworkAction(new BuildWithRecipeAction { info = withRecipe });
        Assert.Equal(702, host.machines.machineRefById[withRecipe.machines[0].machineId].Get<AssemblerInstance>().targetRecipe.recipeId);

        var multi = new MultiPlaceBuildInfo { buildResourceID = assembler, allPositions = { new Vector3Int(12, 0, 0) } };
        NetworkLibrary.NetworkAction(new MultiPlaceBuildAction { info = multi });
        // Without the IncreasedLogistics rule, the multi-place build places nothing.
        Assert.False(host.machines.TryGetMachineAt(new Vector3Int(12, 0, 0), out _));
        string logistics = RuleSystem.KeyToGameRule[GameRuleType.IncreasedLogistics];
        RuleSystem.instance.ActiveRules.enabledRules[logistics] = true;
        NetworkLibrary.NetworkAction(new MultiPlaceBuildAction { info = multi });
        // The rule is switched off again once the build has run.
        RuleSystem.instance.ActiveRules.enabledRules[logistics] = false;
        Assert.True(host.machines.TryGetMachineAt(new Vector3Int(12, 0, 0), out _));

        var coreInfo = new ResearchCoreBuildInfo { buildPosition = new Vector3Int(16, 0, 0) };
        NetworkLibrary.NetworkAction(new ResearchCoreBuildAction { info = coreInfo });
        Assert.True(host.machines.TryGetMachineAt(coreInfo.buildPosition, out GenericMachineInstanceRef placed));
        Assert.Same(ResourceInfo.GetInfo(ResearchCoreConfig.Cost), placed.GetBuilderInfo());
        // A second core at the same position fails.
        Assert.Contains("reported a failure", Captured(() => NetworkLibrary.NetworkAction(new ResearchCoreBuildAction { info = coreInfo })));
    }

    [Fact]
    public void ProgressActionsUnlockTechAndDatabankOnceAndApplyCheats()
    {
        using var host = new Host();
        ProgressionManager progression = ProgressionManager.Instance;
        TechTreeState techTree = progression.Data.TechTree;
        // Picks an unlock that is not yet unlocked but whose prerequisites are met, so the first
        // unlock request can succeed.
        Unlock unlock = GameData.instance.unlocks.AllContainedSOs.First(u => !techTree.IsUnlocked(u) && techTree.ArePrerequisitesUnlocked(u));
        var first = new UnlockTechAction { info = new UnlockTechInfo { unlockID = unlock.UniqueId } };
        NetworkLibrary.NetworkAction(first);
        Assert.True(techTree.IsUnlocked(unlock));
        string log = Captured(() => NetworkLibrary.NetworkAction(new UnlockTechAction { info = new UnlockTechInfo { unlockID = unlock.UniqueId } }));
        // Unlocking the same tech twice is rejected.
        Assert.Contains("reported a failure", log);

        var entry = new UnlockDatabankEntryInfo { databankEntryID = 401 };
        NetworkLibrary.NetworkAction(new UnlockDatabankEntryAction { info = entry });
        Assert.Contains(401, progression.Data.UnlockedDatabankEntries);
        Assert.Contains("reported a failure", Captured(() => NetworkLibrary.NetworkAction(new UnlockDatabankEntryAction { info = entry })));

        NetworkLibrary.NetworkAction(new CheatAction { info = new CheatInfo { cheatCode = CheatInfo.ECheatCode.GiveAllScans } });
        // The scan cheat leaves the chosen unlock with one scan.
        Assert.Equal(1, techTree.GetScans(unlock));

        UpgradeInfo speed = GameData.instance.upgrades.AllContainedSOs[0];
        NetworkLibrary.NetworkAction(new CheatUpgradeAction { info = new CheatUpgradeInfo { upgradeType = speed.Type, upgradeLevel = 150f } });
        Assert.Equal(150f, progression.GetUpgradeInstance(speed).value);
    }

    [Fact]
    public void QuestsNeedIncrementalTechAndTheMoleOnlyTakesItsShapesSizes()
    {
        using var host = new Host();
        GameRule abilities = RuleSystem.instance.categories["PlayerAbilities"];
        int value = abilities.Value;
        Assert.Contains("reported a success", Captured(() => NetworkLibrary.NetworkAction(new QuestStatusAction { info = new EmptyNetworkInfo(), questCompleted = QuestStatusAction.ClientAuthQuests.Jump })));
        // Clearing the IncrementalTech bit from the ability rules makes the same quest report
        // fail. The rule value is put back in finally.
        abilities.Value = value & ~GameRuleUtils.AbilityKeyToValue(GameRuleType.IncrementalTech);
        try
        {
            Assert.Contains("reported a failure", Captured(() => NetworkLibrary.NetworkAction(new QuestStatusAction { info = new EmptyNetworkInfo(), questCompleted = QuestStatusAction.ClientAuthQuests.Jump })));
        }
        finally
        {
            abilities.Value = value;
        }

        // A cube of size 3 is rejected. The following lines check validation directly: cylinder 0
        // and sphere 40 pass, while sphere 0 and the Invalid shape fail.
        Assert.Contains("reported a failure", Captured(() => NetworkLibrary.NetworkAction(new MOLEAction { info = new MOLEActionInfo { shape = MOLEActionInfo.Shape.Cube, currentSize = 3 } })));
        Assert.True(new MOLEActionInfo { shape = MOLEActionInfo.Shape.Cylinder, currentSize = 0 }.ValidateMOLEShape());
        Assert.True(new MOLEActionInfo { shape = MOLEActionInfo.Shape.Sphere, currentSize = 40 }.ValidateMOLEShape());
        Assert.False(new MOLEActionInfo { shape = MOLEActionInfo.Shape.Sphere, currentSize = 0 }.ValidateMOLEShape());
        Assert.False(new MOLEActionInfo { shape = MOLEActionInfo.Shape.Invalid, currentSize = 2 }.ValidateMOLEShape());
    }

    [Fact]
    public void MachineActionsReplaceUpgradeTheTerminalPowerAndShareAnotherPlayersTempBelts()
    {
        using var host = new Host();
        GenericMachineInstanceRef belt = MachineTests.Build("Conveyor", 0);
        Assert.False(MachineTests.Def("Assembler").CanBeReplaced());
        Assert.True(belt.GetBuilderInfo().CanBeReplaced());
        // Finds the hub's position in the belt's replace group; that index selects it as the
        // replacement.
        int hub = System.Array.IndexOf(belt.GetBuilderInfo().replaceGroup.buildables, MachineTests.Def("Conveyor Hub"));
        NetworkLibrary.NetworkAction(new ReplaceAction { info = new ReplaceInfo { machineInstanceID = belt.instanceId, replaceOptionIndex = hub, machineIDsToReplace = new List<uint> { belt.instanceId } } });
        // The old belt id is gone and a hub now stands at the origin.
        Assert.False(host.machines.TryGetMachineRef(belt.instanceId, out _));
        Assert.True(host.machines.TryGetMachineAt(Vector3Int.zero, out GenericMachineInstanceRef replaced));
        Assert.Same(MachineTests.Def("Conveyor Hub"), replaced.GetBuilderInfo());

        var terminal = MachineTests.Build<ProductionTerminalInstance>("Production Terminal", 10, 0, 10);
        var upgrade = new UpgradeProductionTerminalInfo { machineId = terminal.instanceId, unlockLevel = 1 };
        // Without resource 3 the upgrade fails. After 5 are added it succeeds and uses all 5.
        Assert.Contains("reported a failure", Captured(() => NetworkLibrary.NetworkAction(new UpgradeProductionTerminalAction { info = upgrade })));
        host.player.serverInventory.TryAddResourceOrQuantity(3, 5, out _);
        NetworkLibrary.NetworkAction(new UpgradeProductionTerminalAction { info = upgrade });
        Assert.Equal(1, terminal.Get().myTierNum);
        Assert.Equal(0, host.player.serverInventory.GetResourceAmount(3));

        GenericMachineInstanceRef generator = PowerTests.FuelledGenerator(3, 3).GetGenericRef();
        MachineTests.Run(0.2f);
        GenericMachineInstanceRef assembler = PowerTests.NetworkOf(generator).devices[3];
        NetworkLibrary.NetworkAction(new ActivatePowerAction { info = new ActivatePowerInfo { machineIDs = new[] { assembler.instanceId } } });
        // After the generator network runs for 0.2 s, power activation leaves the fourth device at
        // a ratio of 2/3 + 0.1, within 4 decimal places.
        Assert.Equal(2f / 3f + 0.1f, assembler.GetGridInfo().transientPowerRatio, 4);

        NetworkedPlayer remote = host.Join("Remote", out NetworkConnectionToClient connection);
        var belts = new[] { new ConveyorBuilder.TempBeltData { gridPosition = new Vector3Int(1, 2, 3) } };
        // Temp belts sent through the remote's connection are stored under that player's name.
        NetworkLibrary.Host_Enqueue(connection, new TempConveyorAction { info = new TempConveyorInfo { beltDatas = belts, canBuildHere = true } });
        Assert.Same(belts, ConveyorBuilder.Singleton.tempBeltsByOwner["Remote"]);
        // The temp belts are cleared so they do not carry over to other tests.
        ConveyorBuilder.Singleton.SetTempBelts("Remote", null, false);
    }
}
