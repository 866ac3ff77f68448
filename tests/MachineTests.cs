using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static PowerTests;

public class MachineTests
{
    static MachineInstanceRef<AssemblerInstance> PoweredAssembler(MachineManager manager, Vector3Int cell, bool powered = true)
    {
        var def = NewDef<AssemblerDefinition>("assembler");
        def.isPowered = true;
        var assembler = (MachineInstanceRef<AssemblerInstance>)manager.Build(def, 0, cell);
        assembler.Get().gridInfo.isConnectedToGrid = powered;
        assembler.Get().gridInfo.transientPowerRatio = 1f;
        assembler.Get().SetRecipe(GameData.instance.GetRecipe(701));
        return assembler;
    }

    [Fact]
    public void TheManagerTicksBuildsErasesSavesAndShowsTheMachinesOfAList()
    {
        MachineManager manager = NewManager();
        var first = PoweredAssembler(manager, new Vector3Int(0, 0, 0));
        var second = PoweredAssembler(manager, new Vector3Int(3, 0, 0));
        AssemblerMachineList list = (AssemblerMachineList)first.Get().myDef.machineList;
        Assert.False(manager.Build(first.Get().myDef, 0, Vector3Int.zero).isValid);
        first.Get().AddResources(1, out _, 2);
        first.Get().AddResources(2, out _, 1);

        Engine.Frame(0.1f);
        Assert.True(first.Get().isCrafting);
        Assert.False(second.Get().isCrafting);
        Assert.Equal(2, list.IndicesVisibleNow.Length);
        Assert.Equal(second.instIndex, list.IndicesVisibleNow[1]);
        int active = 0;
        list.RunFunctionOnAllActive((ref AssemblerInstance inst) => active++);
        Assert.Equal(2, active);

        Assert.True(manager.Erase(second.GetGenericRef()));
        Engine.Frame(0.1f);
        Assert.False(manager.TryGetMachineAt(new Vector3Int(3, 0, 0), out _));
        Assert.Equal(1, list.IndicesVisibleNow.Length);
        Assert.Equal(first.instIndex, list.IndicesVisibleNow[0]);
        var save = new SaveState();
        manager.SaveAll(save);
        SaveState.BuildableSaveData saved = Assert.Single(save.machines);
        Assert.Equal(first.instanceId, saved.machineId);
        Clear(manager);
    }

    [Fact]
    public void APoweredAssemblerWithItsIngredientsCraftsTheOutputAfterTheCraftTime()
    {
        MachineManager manager = NewManager();
        var assembler = PoweredAssembler(manager, Vector3Int.zero);
        Assert.Equal(1, assembler.Get().GetInputInventory().targetResourceId);
        Assert.Equal(3, assembler.Get().GetOutputInventory().targetResourceId);
        assembler.Get().AddResources(2, out _, 1);
        assembler.Get().AddResources(1, out _, 2);

        Engine.Frame(0.1f);
        Assert.Equal(0, assembler.Get().GetInputInventory().Count);
        Run(0.4f);
        Assert.Equal(0, assembler.Get().GetOutputInventory().Count);
        Run(0.2f);
        Assert.True(assembler.Get().GetOutputInventory().Contains(3, 2));
        Assert.False(assembler.Get().isCrafting);
        Clear(manager);
    }

    [Fact]
    public void AnAssemblerWaitsWithoutPowerAnIngredientOrOutputRoom()
    {
        MachineManager manager = NewManager();
        var unpowered = PoweredAssembler(manager, Vector3Int.zero, false);
        unpowered.Get().AddResources(1, out _, 2);
        unpowered.Get().AddResources(2, out _, 1);
        var missing = PoweredAssembler(manager, new Vector3Int(3, 0, 0));
        missing.Get().AddResources(1, out _, 2);
        var full = PoweredAssembler(manager, new Vector3Int(6, 0, 0));
        full.Get().AddResources(1, out _, 2);
        full.Get().AddResources(2, out _, 1);
        full.Get().GetOutputInventory().resources = new[] { new ResourceStack(3, 100) };

        Run(1f);

        Assert.True(unpowered.Get().GetInputInventory().Contains(2));
        Assert.False(missing.Get().isCrafting);
        Assert.True(missing.Get().GetInputInventory().Contains(1, 2));
        Assert.True(full.Get().GetInputInventory().Contains(2));
        Clear(manager);
    }

    [Fact]
    public void AnAssemblerTakesOnlyWhatItHoldsUnderAllowSameAndRefundsARunningCraft()
    {
        MachineManager manager = NewManager();
        var assembler = PoweredAssembler(manager, Vector3Int.zero);
        assembler.Get().AddResources(1, out _, 3);
        assembler.Get().AddResources(2, out _, 1);
        Assert.True(assembler.Get().ValidateAddResources(1, 0, out int slot, AddResourceValidationType.AllowSame));
        Assert.Equal(0, slot);
        Assert.False(assembler.Get().ValidateAddResources(4, 0, out _, AddResourceValidationType.AllowSame));
        Assert.False(assembler.Get().ValidateAddResources(1, 0, out _, AddResourceValidationType.DisallowAll));
        Engine.Frame(0.1f);

        List<ResourceStack> refund = manager.Deconstruct(assembler.instanceId);

        Assert.Equal(new[] { new ResourceStack(1, 1), new ResourceStack(1, 2), new ResourceStack(2, 1) }, refund);
        Assert.False(manager.TryGetMachineAt(Vector3Int.zero, out _));
        Clear(manager);
    }

    static MachineInstanceRef<BlastSmelterInstance> Smelter(MachineManager manager, Vector3Int cell, int ore, int fuel)
    {
        var def = NewDef<BlastSmelterDefinition>("blast_smelter");
        def.cooldown = 2f;
        def.chunkMaximum = 12f;
        var smelter = (MachineInstanceRef<BlastSmelterInstance>)manager.Build(def, 0, cell);
        smelter.Get().targetRecipe = GameData.instance.GetRecipe(702);
        smelter.Get().AddResources(1, out _, ore);
        smelter.Get().GetFuelInventory().TryAddResourceOrQuantity(4, fuel, out _);
        return smelter;
    }

    [Fact]
    public void ABlastSmelterFiresWhenItsCooldownIsFullAndPutsTheResultInTheOutput()
    {
        MachineManager manager = NewManager();
        var smelter = Smelter(manager, Vector3Int.zero, 20, 3);

        Run(1.5f);
        Assert.Equal(0, smelter.Get().GetOutputInventory().Count);
        Run(1f);

        Assert.True(smelter.Get().GetOutputInventory().Contains(3, 1));
        Assert.Equal(1, smelter.Get().GetOutputInventory().Count);
        Assert.Equal(18, smelter.Get().GetInputInventory().Count);
        Assert.Equal(1, smelter.Get().GetFuelInventory().Count);
        Assert.True(smelter.Get().queuedBlastAnim);
        Clear(manager);
    }

    [Fact]
    public void ABlastSmelterWaitsForAFullChunkAndFuelAndTakesOnlyFuelInItsFuelSlot()
    {
        MachineManager manager = NewManager();
        var small = Smelter(manager, Vector3Int.zero, 10, 3);
        var unfueled = Smelter(manager, new Vector3Int(3, 0, 0), 20, 0);
        Run(3f);
        Assert.Equal(0, small.Get().GetOutputInventory().Count);
        Assert.Equal(0, unfueled.Get().GetOutputInventory().Count);
        Assert.Equal(2f, unfueled.Get().cooldown);

        ref BlastSmelterInstance smelter = ref small.Get();
        Assert.True(smelter.ValidateAddResources(4, 2, out _, AddResourceValidationType.AllowSame));
        smelter.GetFuelInventory().resources[1] = new ResourceStack(1, 1);
        Assert.False(smelter.ValidateAddResources(1, 2, out _, AddResourceValidationType.AllowSame));
        Assert.False(smelter.ValidateAddResources(3, 0, out _, AddResourceValidationType.AllowSame));
        Assert.Equal(new[] { new ResourceStack(4, 3), new ResourceStack(1, 1), new ResourceStack(1, 10) }, manager.Deconstruct(small.instanceId));
        Clear(manager);
    }

    [Fact]
    public void APlantersSeedsGrowToHarvestAfterTheirDurationAndItsSeedsArePeekedOrTaken()
    {
        MachineManager manager = NewManager();
        var planter = (MachineInstanceRef<PlanterInstance>)manager.Build(NewDef<PlanterDefinition>("planter"), 0, Vector3Int.zero);
        planter.Get().GetOutputInventory().resources[0] = new ResourceStack(4, 2);
        planter.Get().GetOutputInventory().resources[1] = new ResourceStack(1, 5);

        Run(2.5f);
        PlanterInstance.PlantSlot slot = planter.Get().plantSlots[0];
        Assert.Equal(PlanterInstance.PlantState.Growing, slot.state);
        Assert.Equal(4, slot.GetSeedId());
        Assert.Equal(PlanterInstance.PlantState.Empty, planter.Get().plantSlots[1].state);
        Run(0.6f);
        Assert.Equal(PlanterInstance.PlantState.Harvestable, planter.Get().plantSlots[0].state);
        Assert.Equal(1f, planter.Get().plantSlots[0].progress);

        Assert.Equal(new[] { new ResourceStack(4, 2), new ResourceStack(1, 5) }, planter.Get().TakeAll(false));
        Assert.Equal(new[] { new ResourceStack(4, 2) }, planter.Get().TakeAll(true));
        Assert.Equal(new[] { new ResourceStack(1, 5) }, planter.Get().TakeAll(false));
        Clear(manager);
    }

    [Fact]
    public void AnUnpoweredPlanterDoesNotGrow()
    {
        MachineManager manager = NewManager();
        var def = NewDef<PlanterDefinition>("planter");
        def.isPowered = true;
        var planter = (MachineInstanceRef<PlanterInstance>)manager.Build(def, 0, Vector3Int.zero);
        planter.Get().GetOutputInventory().resources[0] = new ResourceStack(4, 1);

        Run(1f);

        Assert.Equal(PlanterInstance.PlantState.Growing, planter.Get().plantSlots[0].state);
        Assert.Equal(0f, planter.Get().plantSlots[0].growthProgress);
        Clear(manager);
    }

    static MachineInstanceRef<ThresherInstance> Thresher(MachineManager manager, Vector3Int cell, int plants, int fuel)
    {
        var def = NewDef<ThresherDefinition>("thresher");
        def.craftingEfficiency = 2f;
        def.inventorySizes = new List<Vector2Int> { new Vector2Int(2, 1), new Vector2Int(2, 1), new Vector2Int(1, 1) };
        var thresher = (MachineInstanceRef<ThresherInstance>)manager.Build(def, 0, cell);
        thresher.Get().GetInputInventory().TryAddResourceOrQuantity(4, plants, out _);
        thresher.Get().GetFuelInventory().TryAddResourceOrQuantity(4, fuel, out _);
        return thresher;
    }

    [Fact]
    public void AThresherBurnsPlantsAsFuelAndOutputsTheAmountBurntTimesItsEfficiency()
    {
        MachineManager manager = NewManager();
        var thresher = Thresher(manager, Vector3Int.zero, 10, 5);

        Engine.Frame(0.1f);
        Assert.True(thresher.Get().isCrafting);
        Assert.Equal(8, thresher.Get().GetInputInventory().Count);
        Engine.Frame(0.1f);

        Assert.True(thresher.Get().GetOutputInventory().Contains(2, 2));
        Assert.Equal(4, thresher.Get().GetFuelInventory().Count);
        Assert.Equal(8f, thresher.Get().fuelLeft);
        Clear(manager);
    }

    [Fact]
    public void AThresherWaitsForPlantsAndForFuel()
    {
        MachineManager manager = NewManager();
        var empty = Thresher(manager, Vector3Int.zero, 0, 5);
        var unfueled = Thresher(manager, new Vector3Int(3, 0, 0), 10, 0);

        Run(0.3f);

        Assert.False(empty.Get().isCrafting);
        Assert.Equal(MachineInstanceStatus.WaitingForInput, empty.Get().powerInfo.machineInstanceStat);
        Assert.True(unfueled.Get().isCrafting);
        Assert.Equal(MachineInstanceStatus.WaitingForFuel, unfueled.Get().powerInfo.machineInstanceStat);
        Assert.Equal(0, unfueled.Get().GetOutputInventory().Count);
        Clear(manager);
    }

    [Fact]
    public void AnInserterCarriesOneItemOrAStackOfThreeAndMoreAndGivesUpWhatItHolds()
    {
        var inserter = new InserterInstance { isStack = true, currentHeldResType = 1, currentHeldStackCount = 4 };
        inserter.commonInfo.additionalStackSize = 2;
        Assert.Equal(5, inserter.maxStackSize);
        Assert.Equal(1, new InserterInstance().maxStackSize);
        Assert.Equal(InserterInstance.InserterSound.Rotate, InserterDefinition.InserterVisStateData.MAPPING[(int)InserterInstance.ArmState.SwingingToGive]);
        Assert.Equal(InserterInstance.InserterSound.Retract, InserterDefinition.InserterVisStateData.MAPPING[(int)InserterInstance.ArmState.WaitingToGive]);

        Assert.Equal(new[] { new ResourceStack(1, 4) }, inserter.PeekResourcesToTake());
        Assert.Equal(new[] { new ResourceStack(1, 4) }, inserter.TakeAll());
        Assert.False(inserter.isHoldingResource);
        Assert.Empty(inserter.TakeAll());
    }

    static MachineInstanceRef<MemoryTreeInstance> MemoryTree(MachineManager manager, out ResearchCoreDefinition core)
    {
        core = new ResearchCoreDefinition { UniqueId = 950, name = "Test_Core", maxItemStack = 1 };
        GameData.instance.resources.AllContainedSOs.Add(core);
        var def = NewDef<MemoryTreeDefinition>("memory_tree");
        def.buildDuration = 1f;
        def.inventorySizes = new List<Vector2Int> { new Vector2Int(1, 1) };
        for (int i = 0; i < MemoryTreeMachineList.ChecksPerTree; i++)
            def.corePlaces[i] = new Vector3Int(i, 3, 0);
        var tree = (MachineInstanceRef<MemoryTreeInstance>)manager.Build(def, 0, new Vector3Int(20, 0, 20));
        var place = new Vector3Int(21, 3, 20);
        GameData.voxelTypes[place] = new VoxelMaterial { resourceType = new ResourceInfo { UniqueId = 7 } };
        GameData.consumptionBlocks.Add(place);
        return tree;
    }

    static void ClearMemoryTree(MachineManager manager, MachineInstanceRef<MemoryTreeInstance> tree, ResearchCoreDefinition core)
    {
        manager.Erase(tree.GetGenericRef());
        GameData.instance.resources.AllContainedSOs.Remove(core);
        GameData.voxelTypes.Remove(new Vector3Int(21, 3, 20));
        GameData.consumptionBlocks.Remove(new Vector3Int(21, 3, 20));
        Clear(manager);
    }

    [Fact]
    public void AMemoryTreeBuildsTheCoreInItsInventoryAfterItsBuildDurationAtAValidPlaceAndRefundsIt()
    {
        MachineManager manager = NewManager();
        var tree = MemoryTree(manager, out ResearchCoreDefinition core);
        tree.Get().GetInputInventory().resources[0] = new ResourceStack(core.UniqueId, 1);

        Run(0.9f);
        Assert.Equal(0, tree.Get().pendingCoreCount);
        Run(0.2f);

        Assert.Equal(1, tree.Get().pendingCoreCount);
        Assert.Equal(new Vector3Int(21, 3, 20), tree.Get().pendingCores[0].place);
        Assert.Equal(core.UniqueId, tree.Get().pendingCores[0].coreType);
        Assert.True(tree.Get().GetInputInventory().resources[0].isEmpty);
        Assert.Equal(0, GameState.ConnectionSingleton.GetConnectedMachinesNoInterruptAtVertex(new Vector3Int(21, 3, 20)).pipeCount);
        Assert.Equal(new[] { new ResourceStack(core.UniqueId, 1) }, tree.Get().GetAllResourcesOnDeconstruct());
        ClearMemoryTree(manager, tree, core);
    }

    [Fact]
    public void AMemoryTreeTakesOneCoreOfOneTypeAndBuildsTheSyncedCoresOnItsTree()
    {
        MachineManager manager = NewManager();
        var tree = MemoryTree(manager, out ResearchCoreDefinition core);
        Assert.True(tree.Get().ValidateAddResources(core.UniqueId, 0, out _, AddResourceValidationType.Set));
        tree.Get().GetInputInventory().resources[0] = new ResourceStack(core.UniqueId, 1);
        Assert.False(tree.Get().ValidateAddResources(core.UniqueId, 0, out _, AddResourceValidationType.Set));
        Assert.False(tree.Get().ValidateAddResources(4, 0, out _, AddResourceValidationType.Set));

        MemoryTreeMachineList.currentlyActiveList.Add(tree.Get());
        var synced = new MemoryTreeInstance.PendingCore { memoryTreeId = (uint)tree.Get().CoreId, coreType = core.UniqueId };
        MemoryTreeMachineList.BatchBuildCores(new[] { synced });

        Assert.True(tree.Get().Destructed);
        Assert.Empty(MemoryTreeMachineList.currentlyActiveList);
        Assert.Equal(synced, Assert.Single(tree.Get().myDef.builtCores));
        ClearMemoryTree(manager, tree, core);
    }

    static GenericMachineInstanceRef SaveAndLoad(ref MachineManager manager, Vector3Int cell)
    {
        var save = new SaveState();
        manager.SaveAll(save);
        var defs = new List<BuilderInfo>(manager.registeredDefinitions);
        Clear(manager);
        manager = NewManager();
        foreach (BuilderInfo def in defs)
            ((IMachineDefinition)def).Register(manager);
        manager.LoadAll(save);
        Assert.True(manager.TryGetMachineAt(cell, out GenericMachineInstanceRef loaded));
        return loaded;
    }

    [Fact]
    public void AnAssemblerAndASmelterLoadTheirRecipeProgressAndFuel()
    {
        MachineManager manager = NewManager();
        var assembler = PoweredAssembler(manager, Vector3Int.zero);
        assembler.Get().myDef.UniqueId = 911;
        assembler.Get().AddResources(1, out _, 2);
        assembler.Get().AddResources(2, out _, 1);
        var smelter = Smelter(manager, new Vector3Int(4, 0, 0), 20, 3);
        smelter.Get().myDef.UniqueId = 912;
        Run(0.3f);

        GenericMachineInstanceRef loaded = SaveAndLoad(ref manager, Vector3Int.zero);
        ref AssemblerInstance loadedAssembler = ref loaded.Get<AssemblerInstance>();
        Assert.Equal(701, loadedAssembler.targetRecipe.recipeId);
        Assert.True(loadedAssembler.isCrafting);
        Assert.Equal(0.2f, loadedAssembler.timeCrafting, 3);
        Assert.Equal(1, loadedAssembler.GetInputInventory().targetResourceId);
        manager.TryGetMachineAt(new Vector3Int(4, 0, 0), out GenericMachineInstanceRef loadedSmelter);
        Assert.Equal(702, loadedSmelter.Get<BlastSmelterInstance>().targetRecipe.recipeId);
        Assert.Equal(0.3f, loadedSmelter.Get<BlastSmelterInstance>().cooldown, 3);
        Assert.Equal(3, loadedSmelter.Get<BlastSmelterInstance>().GetFuelInventory().Count);
        Clear(manager);
    }

    [Fact]
    public void APlanterLoadsItsGrowingSlotsAndAThresherItsFuelAndPlant()
    {
        MachineManager manager = NewManager();
        var planterDef = NewDef<PlanterDefinition>("planter");
        planterDef.UniqueId = 913;
        var planter = (MachineInstanceRef<PlanterInstance>)manager.Build(planterDef, 0, Vector3Int.zero);
        planter.Get().GetOutputInventory().resources[0] = new ResourceStack(4, 1);
        var thresher = Thresher(manager, new Vector3Int(4, 0, 0), 10, 5);
        thresher.Get().myDef.UniqueId = 914;
        Run(0.5f);
        float fuelLeft = thresher.Get().fuelLeft;

        GenericMachineInstanceRef loaded = SaveAndLoad(ref manager, Vector3Int.zero);
        PlanterInstance.PlantSlot slot = loaded.Get<PlanterInstance>().plantSlots[0];
        Assert.Equal(PlanterInstance.PlantState.Growing, slot.state);
        Assert.Equal(1, slot.plantId);
        Assert.Equal(1.5f, slot.growthProgress, 3);
        Assert.True(loaded.Get<PlanterInstance>().GetOutputInventory().resources[0].isEmpty);
        manager.TryGetMachineAt(new Vector3Int(4, 0, 0), out GenericMachineInstanceRef loadedThresher);
        ref ThresherInstance loadedInst = ref loadedThresher.Get<ThresherInstance>();
        Assert.Equal(4, loadedInst.currentFuelInfo.UniqueId);
        Assert.Equal(703, loadedInst.curSchematic.recipeId);
        Assert.True(loadedInst.isCrafting);
        Assert.Equal(fuelLeft, loadedInst.fuelLeft);
        Clear(manager);
    }
}
