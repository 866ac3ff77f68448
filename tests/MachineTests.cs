/*
 * Builds machines in a live session through the same network actions the game uses, then steps the
 * engine to check crafting, fuel use, plant growth, inspection, erasing and saving. Game starts a
 * session in its field initializer and, when disposed, clears BuildController.nearbyMachine before
 * ending it, so the tests put their work in a using block. Build sends a BuildWithRecipeAction and
 * returns the ref for the machine id read from the build info afterwards. Put stocks the local
 * player's server inventory and then moves that stack into a machine inventory with an
 * ExchangeMachineAction. Run advances a span of time in fixed frames, and PoweredAssembler,
 * Smelter, Thresher and MemoryTree build the setups the tests share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class MachineTests
{
    /// <summary>
    /// Owns one game session for a test: the session starts when the object is built and ends on
    /// Dispose.
    /// </summary>
    internal sealed class Game : IDisposable
    {
        public readonly NetworkedPlayer Player = Session.Start();

        public MachineManager Machines => MachineManager.Instance;

        public void Dispose()
        {
            // Clears the static nearby-machine ref so that a machine from this session does not
            // carry over past Session.End.
            BuildController.nearbyMachine = GenericMachineInstanceRef.Null;
            Session.End();
        }
    }

    /// <summary>
    /// Definitions are registered as "&lt;name&gt; Definition". Find returns null when no
    /// definition matches, and Build then throws when it reads UniqueId.
    /// </summary>
    internal static BuilderInfo Def(string name) => MachineManager.Instance.registeredDefinitions.Find(def => def.name == name + " Definition");

    internal static GenericMachineInstanceRef Build(string name, int x, int y = 0, int z = 0, int yaw = 0, int recipe = -1)
    {
        // Places a single machine at the grid cell (x, y, z), turned by yaw; recipe defaults to
        // -1.
        var machine = new NetworkBuildInfo.MachineData { resId = Def(name).UniqueId, gridPosition = new Vector3Int(x, y, z), yawRotation = yaw };
        var info = new BuildWithRecipeInfo { recipe = recipe, machines = new[] { machine } };
        NetworkLibrary.NetworkAction(new BuildWithRecipeAction { info = info });
        // Reads the id back from the same build info that was sent with the action.
        return NetworkLibrary.GetGenericMachineInstance(info.machines[0].machineId);
    }

    internal static MachineInstanceRef<T> Build<T>(string name, int x, int y = 0, int z = 0, int yaw = 0, int recipe = -1) where T : struct, IMachineInstance<T>
    {
        // Turns the untyped ref into the typed ref the caller asks for, such as an
        // AssemblerInstance ref.
        return (MachineInstanceRef<T>)Build(name, x, y, z, yaw, recipe);
    }

    internal static void Interact(Vector3 machine)
    {
        // Places the player 5 units toward -z from the machine and holds Interact for one 0.1 s
        // frame; the release only takes effect on the caller's next frame.
        NetworkLibrary.LocalPlayer.transform.position = machine + new Vector3(0f, 0f, -5f);
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton("Interact", true);
        Engine.Frame(0.1f);
        input.SetButton("Interact", false);
    }

    /// <summary>
    /// Shifts the player by target - (0, 0, 5) - camera position, so a camera that moves with the
    /// player ends 5 units toward -z from the target. Returns the inspector's name, or null when
    /// the panel is hidden.
    /// </summary>
    static string Inspect(Vector3 target)
    {
        NetworkLibrary.LocalPlayer.transform.position += target - new Vector3(0f, 0f, 5f) - Player.instance.cam.transform.position;
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton("Interact", true);
        Engine.Frame(0.1f);
        input.SetButton("Interact", false);
        return InspectorUI.ins.panel.activeSelf ? InspectorUI.ins.targetName.text : null;
    }

    [Fact]
    public void HoldingInteractNamesTheMachineAndTheTerrainsOreThePlayerLooksAt()
    {
        using var game = new Game();
        Build("Assembler", 0);
        Build("Blast Smelter", 3);

        Assert.Equal("Assembler", Inspect(Vector3.zero));
        Assert.True(InspectorUI.ins.icon.activeSelf);
        Assert.Equal("Blast Smelter", Inspect(new Vector3(3f, 0f, 0f)));
        // Terrain ore is named as well: the point (23.5, 3.5, 20) reads as Iron Ore.
        Assert.Equal("Iron Ore", Inspect(new Vector3(23.5f, 3.5f, 20f)));
        // After one more frame with Interact released, the panel closes.
        Engine.Frame(0.1f);
        Assert.False(InspectorUI.ins.panel.activeSelf);
        Assert.Null(Inspect(new Vector3(23.5f, 5.5f, 20f)));
    }

    internal static void Run(float seconds, float dt = 0.1f)
    {
        // The 1e-4 margin stops float drift from adding an extra frame. Run(0.3f) runs frames at t
        // = 0, 0.1 and 0.2, then stops: t is now about 0.3, which is not below 0.2999, even if it
        // came out as 0.29999998. Run(1f, 0.02f) runs 50 frames.
        for (float t = 0f; t < seconds - 1e-4f; t += dt)
            Engine.Frame(dt);
    }

    static MachineInstanceRef<AssemblerInstance> PoweredAssembler(int x, bool powered = true)
    {
        // The generator goes one cell to the left of the assembler and gets 5 of resource 4 as
        // fuel; with powered false, the assembler is built without one.
        if (powered)
            Build<PowerGeneratorInstance>("Fuel Generator", x - 1).Get().GetFuelInventory().TryAddResourceOrQuantity(4, 5, out _);
        var assembler = Build<AssemblerInstance>("Assembler", x, recipe: 701);
        // Runs one frame so the new machines tick once before the caller uses them.
        Engine.Frame(0.1f);
        return assembler;
    }

    [Fact]
    public void TheManagerTicksBuildsErasesSavesAndShowsTheMachinesOfAList()
    {
        using var game = new Game();
        var first = PoweredAssembler(0);
        var second = PoweredAssembler(3);
        AssemblerMachineList list = (AssemblerMachineList)first.Get().myDef.machineList;
        // Building on a cell that is already taken gives an invalid ref.
        Assert.False(Build("Assembler", 0).isValid);
        // Gives the first assembler 2 of resource 1 and 1 of resource 2, the ingredients of recipe
        // 701; the second assembler gets none.
        first.Get().AddResources(1, out _, 2);
        first.Get().AddResources(2, out _, 1);

        Engine.Frame(0.1f);
        Assert.True(first.Get().isCrafting);
        Assert.False(second.Get().isCrafting);
        // Both assemblers are in the list's visible indices, and the second one's visuals sit at
        // its grid cell (3, 0, 0).
        Assert.Equal(2, list.IndicesVisibleNow.Length);
        Assert.Equal(second.instIndex, list.IndicesVisibleNow[1]);
        Assert.Equal(new Vector3(3f, 0f, 0f), list.visualsList[second.instIndex].visuals.transform.position);
        Assert.False(list.visualsList[first.instIndex].visualGOs[1].activeSelf);
        Assert.False(list.visualsList[second.instIndex].visualGOs[1].activeSelf);
        int active = 0;
        // The callback runs once per active machine, so the count reaches 2.
        list.RunFunctionOnAllActive((ref AssemblerInstance inst) => active++);
        Assert.Equal(2, active);

        // Erasing goes through the same network action as the game, and the frame after it lets
        // the list drop the machine.
        NetworkLibrary.NetworkAction(new EraseMachineAction { info = new EraseMachineInfo { machineIDs = new[] { second.instanceId } } });
        Engine.Frame(0.1f);
        Assert.False(game.Machines.TryGetMachineAt(new Vector3Int(3, 0, 0), out _));
        Assert.Equal(1, list.IndicesVisibleNow.Length);
        Assert.Equal(first.instIndex, list.IndicesVisibleNow[0]);
        var save = new SaveState();
        // SaveAll fills the save with the machines that remain; the erased one is missing, and the
        // first assembler is saved with resId 901.
        game.Machines.SaveAll(save);
        Assert.DoesNotContain(save.machines, saved => saved.machineId == second.instanceId);
        Assert.Equal(901, save.machines.Find(saved => saved.machineId == first.instanceId).resId);
    }

    [Fact]
    public void APoweredAssemblerWithItsIngredientsCraftsTheOutputAfterTheCraftTime()
    {
        using var game = new Game();
        var assembler = PoweredAssembler(0);
        // Recipe 701 sets the input inventory to take resource 1 and the output inventory to hold
        // resource 3.
        Assert.Equal(1, assembler.Get().GetInputInventory().targetResourceId);
        Assert.Equal(3, assembler.Get().GetOutputInventory().targetResourceId);
        Assert.True(assembler.Get().AddResources(2, out _, 1));
        assembler.Get().AddResources(1, out _, 2);

        // Ingredients are taken when the craft starts, so the input inventory is already empty
        // after one frame.
        Engine.Frame(0.1f);
        Assert.Equal(0, assembler.Get().GetInputInventory().Count);
        // After 0.4 s more the output is still empty while the machine shows as active; the next
        // 0.2 s finishes the craft with 2 of resource 3.
        Run(0.4f);
        Assert.Equal(0, assembler.Get().GetOutputInventory().Count);
        Assert.True(assembler.Get().myDef.machineList.visualsList[assembler.instIndex].frameSavedData.machineActive);
        Run(0.2f);
        Assert.True(assembler.Get().GetOutputInventory().Contains(3, 2));
        Assert.False(assembler.Get().isCrafting);
    }

    [Fact]
    public void AnAssemblerWaitsWithoutPowerAnIngredientOrOutputRoom()
    {
        using var game = new Game();
        // Trace of three waits: no generator, an assembler missing resource 2, and an output
        // already holding 100 of resource 3. After 1 s each of them still has its input.
        var unpowered = PoweredAssembler(0, false);
        unpowered.Get().AddResources(1, out _, 2);
        unpowered.Get().AddResources(2, out _, 1);
        var missing = PoweredAssembler(3);
        missing.Get().AddResources(1, out _, 2);
        var full = PoweredAssembler(6);
        full.Get().AddResources(1, out _, 2);
        full.Get().AddResources(2, out _, 1);
        full.Get().GetOutputInventory().resources = new[] { new ResourceStack(3, 100) };

        Run(1f);

        Assert.True(unpowered.Get().GetInputInventory().Contains(2));
        Assert.False(missing.Get().isCrafting);
        Assert.True(missing.Get().GetInputInventory().Contains(1, 2));
        Assert.True(full.Get().GetInputInventory().Contains(2));
    }

    [Fact]
    public void AnAssemblerTakesOnlyWhatItHoldsUnderAllowSameAndRefundsARunningCraftToTheEraser()
    {
        using var game = new Game();
        var assembler = PoweredAssembler(0);
        assembler.Get().AddResources(1, out _, 3);
        assembler.Get().AddResources(2, out _, 1);
        // Under AllowSame, resource 1 fits slot 0, the slot that already holds it, while resource
        // 4 is refused. DisallowAll refuses even resource 1.
        Assert.True(assembler.Get().ValidateAddResources(1, 0, out int slot, AddResourceValidationType.AllowSame));
        Assert.Equal(0, slot);
        Assert.False(assembler.Get().ValidateAddResources(4, 0, out _, AddResourceValidationType.AllowSame));
        Assert.False(assembler.Get().ValidateAddResources(1, 0, out _, AddResourceValidationType.DisallowAll));
        // This frame starts a craft, which takes 2 of resource 1 and 1 of resource 2 and leaves 1
        // of resource 1 in the input.
        Engine.Frame(0.1f);

        NetworkLibrary.NetworkAction(new EraseMachineAction { info = new EraseMachineInfo { machineIDs = new[] { assembler.instanceId } } });

        // Erasing refunds the 1 left over plus the running craft's 2, so the player gets 3 of
        // resource 1 and 1 of resource 2.
        Assert.Equal(3, game.Player.serverInventory.GetResourceAmount(1));
        Assert.Equal(1, game.Player.serverInventory.GetResourceAmount(2));
        Assert.False(game.Machines.TryGetMachineAt(Vector3Int.zero, out _));
    }

    static void Put(uint machineId, int inventory, int resId, int quantity)
    {
        // The stack first goes into the player's server inventory, then the exchange action moves
        // that quantity into the machine inventory at the given index.
        NetworkLibrary.LocalPlayer.serverInventory.TryAddResourceOrQuantity(resId, quantity, out _);
        NetworkLibrary.NetworkAction(new ExchangeMachineAction { info = new ExchangeMachineInfo { machineId = machineId, inventoryIndex = inventory, resId = resId, quantity = quantity } });
    }

    static MachineInstanceRef<BlastSmelterInstance> Smelter(int x, int ore, int fuel)
    {
        var smelter = Build<BlastSmelterInstance>("Blast Smelter", x);
        // Ore goes to inventory 0 and fuel (resource 4) to inventory 2.
        Put(smelter.instanceId, 0, 1, ore);
        Put(smelter.instanceId, 2, 4, fuel);
        return smelter;
    }

    [Fact]
    public void ABlastSmelterFiresWhenItsCooldownIsFullAndPutsTheResultInTheOutput()
    {
        using var game = new Game();
        var smelter = Smelter(0, 20, 3);

        // Nothing comes out within 1.5 s; the smelter fires before 2.5 s.
        Run(1.5f);
        Assert.Equal(0, smelter.Get().GetOutputInventory().Count);
        Run(1f);

        Assert.True(smelter.Get().GetOutputInventory().Contains(3, 1));
        Assert.Equal(1, smelter.Get().GetOutputInventory().Count);
        // One firing takes 2 ore from 20 and 1 fuel from 3, and gives 1 of resource 3.
        Assert.Equal(18, smelter.Get().GetInputInventory().Count);
        Assert.Equal(2, smelter.Get().GetFuelInventory().Count);
        Assert.True(smelter.Get().myDef.machineList.visualsList[smelter.instIndex].rigGO.GetComponentInChildren<ParticleSystem>().isPlaying);

        var save = new SaveState();
        game.Machines.SaveAll(save);
        // Erasing and reloading from the save shows the current fuel type is saved: it comes back
        // as resource 4.
        game.Machines.Erase(smelter.GetGenericRef());
        game.Machines.LoadAll(save);
        game.Machines.TryGetMachineAt(Vector3Int.zero, out GenericMachineInstanceRef loaded);
        Assert.Equal(4, loaded.Get<BlastSmelterInstance>().currentFuelInfo.UniqueId);
    }

    [Fact]
    public void ABlastSmelterWaitsForAFullChunkAndFuelAndTakesOnlyFuelInItsFuelSlot()
    {
        using var game = new Game();
        var small = Smelter(0, 10, 3);
        var unfueled = Smelter(3, 20, 0);
        // 10 ore is not enough to fire in 3 s, and without fuel the cooldown waits at 2.
        Run(3f);
        Assert.Equal(0, small.Get().GetOutputInventory().Count);
        Assert.Equal(0, unfueled.Get().GetOutputInventory().Count);
        Assert.Equal(2f, unfueled.Get().cooldown);
        // Resource 1 is not a fuel, so putting it in the fuel slot leaves that slot empty.
        Put(unfueled.instanceId, 2, 1, 1);
        Assert.Equal(0, unfueled.Get().GetFuelInventory().Count);

        ref BlastSmelterInstance smelter = ref small.Get();
        Assert.True(smelter.ValidateAddResources(4, 2, out _, AddResourceValidationType.AllowSame));
        // Once the fuel inventory holds a non-fuel stack, resource 1 is refused for slot 2.
        smelter.GetFuelInventory().resources[1] = new ResourceStack(1, 1);
        Assert.False(smelter.ValidateAddResources(1, 2, out _, AddResourceValidationType.AllowSame));
        Assert.False(smelter.ValidateAddResources(3, 0, out _, AddResourceValidationType.AllowSame));
        // Resources 3 and 2 are refused for the ore slot, even on a newly built smelter.
        Assert.False(Build<BlastSmelterInstance>("Blast Smelter", 6).Get().ValidateAddResources(2, 0, out _, AddResourceValidationType.AllowSame));
        // Deconstructing returns the fuel, the stray stack of resource 1 and the 10 unused ore.
        Assert.Equal(new[] { new ResourceStack(4, 3), new ResourceStack(1, 1), new ResourceStack(1, 10) }, game.Machines.Deconstruct(small.instanceId));
    }

    [Fact]
    public void APlantersSeedsGrowToHarvestAfterTheirDurationAndItsSeedsArePeekedOrTaken()
    {
        using var game = new Game();
        var planter = Build<PlanterInstance>("Planter", 0);
        // The output inventory here holds the seeds: 2 of resource 4 and 5 of resource 1.
        planter.Get().GetOutputInventory().resources[0] = new ResourceStack(4, 2);
        planter.Get().GetOutputInventory().resources[1] = new ResourceStack(1, 5);

        // After 2.5 s slot 0 grows seed 4, while slot 1 stays empty. Growth finishes within 0.6 s
        // more.
        Run(2.5f);
        PlanterInstance.PlantSlot slot = planter.Get().plantSlots[0];
        Assert.Equal(PlanterInstance.PlantState.Growing, slot.state);
        Assert.Equal(4, slot.GetSeedId());
        Assert.Equal(PlanterInstance.PlantState.Empty, planter.Get().plantSlots[1].state);
        Run(0.6f);
        Assert.Equal(PlanterInstance.PlantState.Harvestable, planter.Get().plantSlots[0].state);
        Assert.Equal(1f, planter.Get().plantSlots[0].progress);

        // TakeAll(false) only peeks, TakeAll(true) removes the 2 of resource 4, and the next peek
        // shows just the 5 of resource 1.
        Assert.Equal(new[] { new ResourceStack(4, 2), new ResourceStack(1, 5) }, planter.Get().TakeAll(false));
        Assert.Equal(new[] { new ResourceStack(4, 2) }, planter.Get().TakeAll(true));
        Assert.Equal(new[] { new ResourceStack(1, 5) }, planter.Get().TakeAll(false));
    }

    [Fact]
    public void InteractingWithAPlanterOpensItsMenuWhichShowsEachSlotsSeedAndGrowth()
    {
        using var game = new Game();
        var planter = Build<PlanterInstance>("Planter", 0);
        planter.Get().GetOutputInventory().resources[0] = new ResourceStack(4, 1);
        // Interacting with the planter opens its menu.
        Interact(Vector3.zero);
        var menu = UnityEngine.Object.FindObjectOfType<PlanterUI>();
        Assert.True(menu.IsOpen);

        Run(1.5f);
        PlanterInstance.PlantSlot slot = planter.Get().plantSlots[0];
        Assert.Equal(PlanterInstance.PlantState.Growing, slot.state);
        Assert.Equal(4, menu.plantSlots[0].planterSlot.resId);
        // The menu's fill bar follows the slot's progress to one decimal place, and its text shows
        // that progress rounded to a whole percent.
        Assert.Equal(slot.progress, menu.plantSlots[0].fillImage.fillAmount, 1);
        Assert.Equal(Mathf.RoundToInt(slot.progress * 100f) + "%", menu.plantSlots[0].percentGrownText.text);
        Assert.False(menu.plantSlots[1].planterSlot.filled);
        Assert.Equal("0%", menu.plantSlots[1].percentGrownText.text);
        // Closes the menu before the session ends.
        menu.OnClose();
    }

    [Fact]
    public void SeedsPickedUpFromAnOpenPlantersSlotRefreshItsInventoryWhichGroupsTheSeedsLeft()
    {
        using var game = new Game();
        var planter = Build<PlanterInstance>("Planter", 0);
        Interact(Vector3.zero);
        Inventory seeds = planter.GetGenericRef().GetInventory(0);
        seeds.resources[0] = new ResourceStack(4, 2);
        seeds.resources[1] = new ResourceStack(4, 10);
        // Picking up half of the 10 seeds in slot 1 takes 5. The refresh then groups the 5 left
        // with slot 0's 2, giving 7, and slot 1 empties.
        MouseCursorBuffer.instance.TryPickUpFromMachineSlot(planter.GetGenericRef(), 0, 1, SlotTransferMode.HalfStack);
        Assert.Equal(7, seeds.resources[0].amount);
        Assert.True(seeds.resources[1].isEmpty);
        UnityEngine.Object.FindObjectOfType<PlanterUI>().OnClose();
    }

    [Fact]
    public void APlanterThatNeedsPowerDoesNotGrowWithoutIt()
    {
        using var game = new Game();
        var planter = Build<PlanterInstance>("Planter", 0);
        // Without a generator nearby, a planter that needs power plants the seed but adds no
        // growth.
        planter.Get().powerInfo.requiresPower = true;
        planter.Get().GetOutputInventory().resources[0] = new ResourceStack(4, 1);

        Run(1f);

        Assert.Equal(PlanterInstance.PlantState.Growing, planter.Get().plantSlots[0].state);
        Assert.Equal(0f, planter.Get().plantSlots[0].growthProgress);
    }

    static MachineInstanceRef<ThresherInstance> Thresher(int x, int plants, int fuel)
    {
        var thresher = Build<ThresherInstance>("Thresher", x);
        // Plants (resource 4) go to inventory 1, which the checks below read as the input, and
        // fuel goes to inventory 2.
        Put(thresher.instanceId, 1, 4, plants);
        Put(thresher.instanceId, 2, 4, fuel);
        return thresher;
    }

    [Fact]
    public void AThresherBurnsPlantsAsFuelAndOutputsTheAmountBurntTimesItsEfficiency()
    {
        using var game = new Game();
        var thresher = Thresher(0, 10, 5);

        Engine.Frame(0.1f);
        Assert.True(thresher.Get().isCrafting);
        // The first frame starts burning and takes one plant, so 10 becomes 9.
        Assert.Equal(9, thresher.Get().GetInputInventory().Count);
        Engine.Frame(0.1f);

        Assert.True(thresher.Get().GetOutputInventory().Contains(2, 2));
        Assert.Equal(4, thresher.Get().GetFuelInventory().Count);
        // By the second frame one fuel item has been used (5 → 4), 8 of fuel is left, and 2 of
        // resource 2 have come out.
        Assert.Equal(8f, thresher.Get().fuelLeft);
    }

    [Fact]
    public void AThresherKeepsEachFramesFractionOfAnItemAndOutputsAtTheGamesFrameStep()
    {
        using var game = new Game();
        var thresher = Thresher(0, 10, 5);

        // 50 frames of 0.02 s are expected to give 28 of resource 2.
        Run(1f, 0.02f);

        Assert.Equal(28, thresher.Get().GetOutputInventory().Count);
    }

    [Fact]
    public void AThresherWaitsForPlantsAndForFuel()
    {
        using var game = new Game();
        var empty = Thresher(0, 0, 5);
        var unfueled = Thresher(3, 10, 0);

        Run(0.3f);

        Assert.False(empty.Get().isCrafting);
        Assert.Equal(MachineInstanceStatus.WaitingForInput, empty.Get().powerInfo.machineInstanceStat);
        // With no fuel, the thresher still counts as crafting but reports WaitingForFuel and gives
        // no output.
        Assert.True(unfueled.Get().isCrafting);
        Assert.Equal(MachineInstanceStatus.WaitingForFuel, unfueled.Get().powerInfo.machineInstanceStat);
        Assert.Equal(0, unfueled.Get().GetOutputInventory().Count);

        // Adding 5 fuel and waiting 0.2 s brings back Nominal and the first output.
        Put(unfueled.instanceId, 2, 4, 5);
        Run(0.2f);
        Assert.Equal(MachineInstanceStatus.Nominal, unfueled.Get().powerInfo.machineInstanceStat);
        Assert.True(unfueled.Get().GetOutputInventory().Count > 0);
    }

    [Fact]
    public void TheSceneInserterCarriesAStackOfThreeAndMoreAndGivesUpWhatItHolds()
    {
        using var game = new Game();
        var def = (InserterDefinition)Def("Inserter");
        Assert.NotNull(def.visualsPrefab);
        // Built by hand from the definition's stack flag and arm length, with 4 of resource 1 in
        // hand.
        var inserter = new InserterInstance { isStack = def.isStack, armLength = def.armLength, currentHeldResType = 1, currentHeldStackCount = 4 };
        inserter.commonInfo.additionalStackSize = 2;
        // 5 minus the 2 extra stack size gives a base of 3, while a default inserter holds 1.
        Assert.Equal(5, inserter.maxStackSize);
        Assert.Equal(1, new InserterInstance().maxStackSize);
        Assert.Equal(InserterInstance.InserterSound.Rotate, InserterDefinition.InserterVisStateData.MAPPING[(int)InserterInstance.ArmState.SwingingToGive]);
        Assert.Equal(InserterInstance.InserterSound.Retract, InserterDefinition.InserterVisStateData.MAPPING[(int)InserterInstance.ArmState.WaitingToGive]);

        // Peeking leaves the held stack in place; TakeAll hands it over and empties the hand, so a
        // second TakeAll returns nothing.
        Assert.Equal(new[] { new ResourceStack(1, 4) }, inserter.PeekResourcesToTake());
        Assert.Equal(new[] { new ResourceStack(1, 4) }, inserter.TakeAll());
        Assert.False(inserter.isHoldingResource);
        Assert.Empty(inserter.TakeAll());
    }

    static MachineInstanceRef<MemoryTreeInstance> MemoryTree() => Build<MemoryTreeInstance>("Memory Tree", 20, 0, 20);

    [Fact]
    public void AMemoryTreeBuildsTheCoreInItsInventoryAfterItsBuildDurationAtAValidPlaceAndRefundsIt()
    {
        using var game = new Game();
        var tree = MemoryTree();
        // Puts one core of type ResearchCoreConfig.Cost into the tree's input.
        tree.Get().GetInputInventory().resources[0] = new ResourceStack(ResearchCoreConfig.Cost, 1);

        // No core is pending after 0.9 s, and one is pending after 0.2 s more.
        Run(0.9f);
        Assert.Equal(0, tree.Get().pendingCoreCount);
        Run(0.2f);

        Assert.Equal(1, tree.Get().pendingCoreCount);
        // The pending core is placed 3 cells above the tree, at (20, 3, 20), where there are no
        // pipes.
        Assert.Equal(new Vector3Int(20, 3, 20), tree.Get().pendingCores[0].place);
        Assert.Equal(ResearchCoreConfig.Cost, tree.Get().pendingCores[0].coreType);
        Assert.True(tree.Get().GetInputInventory().resources[0].isEmpty);
        Assert.Equal(0, GameState.ConnectionSingleton.GetConnectedMachinesNoInterruptAtVertex(new Vector3Int(20, 3, 20)).pipeCount);
        // Deconstructing refunds the core that went into the pending build.
        Assert.Equal(new[] { new ResourceStack(ResearchCoreConfig.Cost, 1) }, tree.Get().GetAllResourcesOnDeconstruct());
        // Erases the tree so the pending core does not carry over to later tests.
        game.Machines.Erase(tree);
    }

    [Fact]
    public void AMemoryTreeTakesOneCoreOfOneTypeAndBuildsTheSyncedCoresOnItsTree()
    {
        using var game = new Game();
        var tree = MemoryTree();
        int core = ResearchCoreConfig.Cost;
        // The Set rule accepts a core only into an empty slot and refuses resource 4.
        Assert.True(tree.Get().ValidateAddResources(core, 0, out _, AddResourceValidationType.Set));
        tree.Get().GetInputInventory().resources[0] = new ResourceStack(core, 1);
        Assert.False(tree.Get().ValidateAddResources(core, 0, out _, AddResourceValidationType.Set));
        Assert.False(tree.Get().ValidateAddResources(4, 0, out _, AddResourceValidationType.Set));

        // Registering the tree as active lets the batch build find it by CoreId.
        MemoryTreeMachineList.currentlyActiveList.Add(tree.Get());
        var synced = new MemoryTreeInstance.PendingCore { memoryTreeId = (uint)tree.Get().CoreId, coreType = core };
        MemoryTreeMachineList.BatchBuildCores(new[] { synced });

        // Building the synced core marks the tree as destructed, drops it from the active list and
        // records the core on its definition.
        Assert.True(tree.Get().Destructed);
        Assert.Empty(MemoryTreeMachineList.currentlyActiveList);
        Assert.Equal(synced, Assert.Single(tree.Get().myDef.builtCores));
        game.Machines.Erase(tree);
    }

    [Fact]
    public void ASavedGameLoadsItsMachinesTheyTickAndSavingWritesThemBack()
    {
        SaveState state;
        using (var game = new Game())
        {
            // Builds 7 machines: the two generators, the assembler, the smelter, the planter, the
            // thresher and the Nexus.
            var assembler = PoweredAssembler(0);
            assembler.Get().AddResources(1, out _, 2);
            assembler.Get().AddResources(2, out _, 1);
            Smelter(4, 20, 3);
            Build<PlanterInstance>("Planter", 8).Get().GetOutputInventory().resources[0] = new ResourceStack(4, 1);
            Thresher(12, 10, 5);
            var generator = Build<PowerGeneratorInstance>("Fuel Generator", 16);
            Build<NexusInstance>("Nexus", 20).Get().displayName = "Home";
            // Runs one frame before the generator is fuelled, then 0.2 s with everything set up.
            Engine.Frame(0.1f);
            generator.Get().AddResources(4, out _, 2);
            Run(0.2f);
            Player.instance.data.saveState.name = "machines";
            Player.instance.data.SaveGame();
            var data = new List<byte>();
            // Reads the saved bytes back and deletes the save before decoding them as UTF-8 text.
            Platform.cloudSaves.LoadCloudSave("machines", "save", data);
            Platform.cloudSaves.DeleteCloudSave("machines");
            state = SaveState.DeserializeObject<SaveState>(System.Text.Encoding.UTF8.GetString(data.ToArray()));
        }
        // Marks the state as held in memory before loading it straight into a new game.
        state.inRAM = true;
        Session.BootToMenu();
        FlowManager.LoadScreen(FlowManager.ScreenType.Game, () => FlowManager.LoadSaveGame(state));
        // Waits at most 500 frames of 0.02 s (10 s) for the local player to appear.
        for (int i = 0; i < 500 && NetworkLibrary.LocalPlayer == null; i++)
            Engine.Frame(0.02f);
        MachineManager machines = MachineManager.Instance;
        try
        {
            Assert.Equal(7, machines.machineRefById.Count);
            machines.TryGetMachineAt(Vector3Int.zero, out GenericMachineInstanceRef assembler);
            Assert.Equal(701, assembler.Get<AssemblerInstance>().targetRecipe.recipeId);
            // Crafting time is kept across the reload: 0.2 s of crafting are saved.
            Assert.Equal(0.2f, assembler.Get<AssemblerInstance>().timeCrafting, 3);
            machines.TryGetMachineAt(new Vector3Int(4, 0, 0), out GenericMachineInstanceRef smelter);
            float cooldown = smelter.Get<BlastSmelterInstance>().cooldown;
            // Cooldown and growth are checked within a range and kept so the 0.5 s run below can
            // be measured against them.
            Assert.InRange(cooldown, 0.3f, 0.35f);
            Assert.Equal(3, smelter.Get<BlastSmelterInstance>().GetFuelInventory().Count);
            machines.TryGetMachineAt(new Vector3Int(8, 0, 0), out GenericMachineInstanceRef planter);
            float growth = planter.Get<PlanterInstance>().plantSlots[0].growthProgress;
            Assert.InRange(growth, 1.3f, 1.35f);
            machines.TryGetMachineAt(new Vector3Int(12, 0, 0), out GenericMachineInstanceRef thresher);
            Assert.Equal(703, thresher.Get<ThresherInstance>().curSchematic.recipeId);
            machines.TryGetMachineAt(new Vector3Int(16, 0, 0), out GenericMachineInstanceRef generator);
            Assert.Equal(4, generator.Get<PowerGeneratorInstance>().currentFuelInfo.UniqueId);
            machines.TryGetMachineAt(new Vector3Int(20, 0, 0), out GenericMachineInstanceRef nexus);
            Assert.Equal("Home", nexus.Get<NexusInstance>().displayName);

            Run(0.5f);
            Player.instance.data.SaveGame();
            // 0.5 s of frames after loading adds 0.5 to growth, and the same amount shows in the
            // saved smelter cooldown, so saving writes back the ticked values.
            Assert.Equal(growth + 0.5f, planter.Get<PlanterInstance>().plantSlots[0].growthProgress, 3);
            List<SaveState.BuildableSaveData> saved = Player.instance.data.saveState.machines;
            Assert.Equal(7, saved.Count);
            Assert.Equal(cooldown + 0.5f, ((BlastSmelterDefinition.ExtraBlastSmelterSaveData)saved.Find(m => m.originGridCoord.x == 4).extraData).cooldown, 3);
        }
        finally
        {
            // Runs in finally so the save is deleted and the session ended even if an assertion
            // fails.
            Platform.cloudSaves.DeleteCloudSave(Player.instance.data.saveState.name);
            Session.End();
        }
    }
}
