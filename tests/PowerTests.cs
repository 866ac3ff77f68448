/*
 * Tests for crank and fuel generators, the generator and water wheel builders' snapping, power
 * networks formed over axle ports and high voltage cables, the power menu, cable visuals and
 * pooling, and saving and loading of a few machines. Most tests open a MachineTests.Game in a
 * using block and drive time with Run, which the multiplayer UI tests also import. Helpers build
 * generators, fuelled generators followed by a row of assemblers, and cables through a network
 * build action, and NetworkOf finds the power network that holds a machine.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerTests
{
    /// <summary>
    /// Steps whole frames of dt until seconds is covered, so a duration that is not a multiple of
    /// dt is rounded up: Run(0.25f) runs three frames, 0.3 s. The 1e-4 slack stops a float sum that
    /// drifts just under seconds from running one extra frame.
    /// </summary>
    internal static void Run(float seconds, float dt = 0.1f)
    {
        for (float t = 0f; t < seconds - 1e-4f; t += dt)
            Engine.Frame(dt);
    }

    /// <summary>
    /// Builds at (x, 0, z) and runs one frame, so the generator has had its first update before the
    /// test inspects it.
    /// </summary>
    static MachineInstanceRef<PowerGeneratorInstance> Generator(string name, int x, int z = 0)
    {
        var generator = MachineTests.Build<PowerGeneratorInstance>(name, x, 0, z);
        Engine.Frame(0.1f);
        return generator;
    }

    static T Visuals<T>(GenericMachineInstanceRef machine) where T : Component => machine.GetCommonInfo().myGameObject.GetComponent<T>();

    [Fact]
    public void CrankingAGeneratorGivesPowerForItsDuration()
    {
        using var game = new MachineTests.Game();
        // One crank per minute is the setting under which a crank yields the 12 s asserted below.
        PlayerHandler.instance.cranksPerMinuteAdjusted = 1f;
        var machine = Generator("Power Generator", 2, 2);
        var crank = Visuals<PowerGeneratorVisuals>(machine);
        Assert.True(crank.interactable);
        Assert.False(machine.Get().powerInfo.hasValidPower);

        MachineTests.Interact(crank.transform.position);
        Assert.Equal(12f, machine.Get().curPowerDuration, 3);
        // At 6 s the generator is powered at full ratio; another 6.5 s takes the total to 12.5 s,
        // past the 12 s duration, so power is gone and the status is Standby.
        Run(6f);
        Assert.True(machine.Get().powerInfo.hasValidPower);
        Assert.Equal(1f, machine.Get().powerRatio);
        Run(6.5f);
        Assert.False(machine.Get().powerInfo.hasValidPower);
        Assert.Equal(MachineInstanceStatus.Standby, machine.Get().powerInfo.machineInstanceStat);
    }

    [Fact]
    public void AFuelGeneratorBurnsOneItemOfFuelAfterAnotherAtItsRate()
    {
        using var game = new MachineTests.Game();
        var machine = Generator("Fuel Generator", 4);
        Assert.Equal(MachineInstanceStatus.WaitingForFuel, machine.Get().powerInfo.machineInstanceStat);

        // Adds two items of resource 4 as fuel.
        Assert.True(machine.Get().AddResources(4, out _, 2));
        // After 3 s the first item is burning with half left, and exactly one item is still in the
        // inventory: Contains(4, 1) holds while Contains(4, 2) does not.
        Run(3f);
        Assert.True(machine.Get().powerInfo.hasValidPower);
        Assert.Equal("Plantmatter", machine.Get().currentFuelInfo.name);
        Assert.Equal(0.5f, machine.Get().fuelLeft, 1);
        Assert.True(machine.Get().GetFuelInventory().Contains(4, 1));
        Assert.False(machine.Get().GetFuelInventory().Contains(4, 2));
        // 5.5 s later both items are used up and the generator is back to WaitingForFuel.
        Run(5.5f);
        Assert.False(machine.Get().powerInfo.hasValidPower);
        Assert.False(machine.Get().GetFuelInventory().Contains(4));
        Assert.Equal(MachineInstanceStatus.WaitingForFuel, machine.Get().powerInfo.machineInstanceStat);
    }

    [Fact]
    public void CrankingARunningGeneratorAddsAFullDurationAndAnnouncesIt()
    {
        using var game = new MachineTests.Game();
        var machine = Generator("Power Generator", 0);
        var announced = new List<GenericMachineInstanceRef>();
        machine.Get().myDef.crankStateChanged += announced.Add;
        // ActivateCrank adds to the time remaining rather than replacing it: 5 s becomes 35 s
        // under this test's settings, and crankStateChanged fires once with the generator's ref.
        machine.Get().curPowerDuration = 5f;

        PowerGeneratorDefinition.ActivateCrank(machine);

        Assert.Equal(35f, machine.Get().curPowerDuration);
        Assert.Equal(machine.GetGenericRef(), Assert.Single(announced));
    }

    [Fact]
    public void ACrankGeneratorSavesWithoutFuelAndLoadsWithTheRunTimeItHadLeft()
    {
        using var game = new MachineTests.Game();
        var cranked = Generator("Power Generator", 8);
        // Twenty seconds remaining are saved, the machine is erased, and loading is expected to
        // restore it at x 8 with the same 20 s and no fuel.
        cranked.Get().curPowerDuration = 20f;
        var save = new SaveState();
        game.Machines.SaveAll(save);
        game.Machines.Erase(cranked);

        game.Machines.LoadAll(save);

        Assert.True(game.Machines.TryGetMachineAt(new Vector3Int(8, 0, 0), out GenericMachineInstanceRef crankRef));
        Assert.Equal(20f, crankRef.Get<PowerGeneratorInstance>().curPowerDuration);
        Assert.False(crankRef.Get<PowerGeneratorInstance>().hasFuel);
    }

    [Fact]
    public void TheGeneratorBuilderSnapsToTheNearestFreeAxlePortOfAPowerConsumer()
    {
        using var game = new MachineTests.Game();
        MachineTests.Build("Assembler", 0);
        // Aimed at x -3, three cells from an Assembler at x 0, the builder snaps to x -1, the
        // nearest free axle port.
        var builder = new PowerGeneratorBuilder { _myDef = MachineTests.Def("Power Generator"), placementPosition = new Vector3(-3f, 0f, 0f) };

        builder.OnUpdate();
        Assert.Equal(new Vector3(-1f, 0f, 0f), builder.placementPosition);

        // A Beacon now fills x -1, so an aim at (0, 0, -2) snaps to the remaining port at x 1.
        MachineTests.Build("Beacon", -1);
        builder.placementPosition = new Vector3(0f, 0f, -2f);
        builder.OnUpdate();
        Assert.Equal(new Vector3(1f, 0f, 0f), builder.placementPosition);

        // Holding Ctrl turns snapping off and the position stays at x -3; the key is released
        // before the assert so a failure does not leave it held.
        UnityEngine.InputSystem.Keyboard.current.ctrlKey.isPressed = true;
        builder.placementPosition = new Vector3(-3f, 0f, 0f);
        builder.OnUpdate();
        UnityEngine.InputSystem.Keyboard.current.ctrlKey.isPressed = false;
        Assert.Equal(new Vector3(-3f, 0f, 0f), builder.placementPosition);
    }

    /// <summary>
    /// Gives the builder a live preview object instantiated from the wheel's visuals prefab, which
    /// the builder's update works on.
    /// </summary>
    static WaterWheelBuilder WheelBuilder()
    {
        var wheel = (WaterWheelDefinition)MachineTests.Def("Water Wheel");
        return new WaterWheelBuilder { _myDef = wheel, materialPreview = Object.Instantiate(wheel.visualsPrefab.gameObject) };
    }

    /// <summary>
    /// Marks each cell as water in the environment map, or removes its entry, so tests can add
    /// water and clear it again.
    /// </summary>
    static void SetWater(bool water, params Vector3Int[] cells)
    {
        foreach (Vector3Int cell in cells)
        {
            if (water)
                GridManager.Instance.envMap[cell] = new EnvMapSquareData { isPartialOrFullWater = true };
            else
                GridManager.Instance.envMap.Remove(cell);
        }
    }

    [Fact]
    public void AWaterWheelAimedNearAnAxleSnapsToItsFreePortThenLinksToAWheelInReachAndRotates()
    {
        using var game = new MachineTests.Game();
        MachineTests.Build("Axle", 5);
        WaterWheelBuilder builder = WheelBuilder();
        // Aimed at z -3 beside an axle at x 5, the wheel snaps to z -2.5.
        builder.placementPosition = builder.lastAimTarget = new Vector3(5f, 0f, -3f);

        builder.OnUpdate();
        Assert.Equal(new Vector3(5f, 0f, -2.5f), builder.lastAimTarget);

        // Wheels at x 5 and x 7 are expected to hold each other as their first axle connection,
        // occupying the first wheel's input.
        var first = MachineTests.Build<WaterWheelInstance>("Water Wheel", 5, 0, -2);
        var second = MachineTests.Build<WaterWheelInstance>("Water Wheel", 7, 0, -2);
        Assert.Equal(second.GetGenericRef(), first.Get().axleConnector.connections[0].machineRef);
        Assert.Equal(first.GetGenericRef(), second.Get().axleConnector.connections[0].machineRef);
        Assert.True(first.Get().axleConnector.inputOccupied);

        // A yaw of 270 gives direction index 3, 270 / 90.
        NetworkLibrary.NetworkAction(new RotateMachineAction { info = new RotateMachineInfo { machineID = first.instanceId, targetYaw = 270 } });
        Assert.Equal(270, first.Get().gridInfo.yawRotation);
        Assert.Equal(3, first.Get().gridInfo.currentUncheckedDir);

        // Erasing the second wheel empties the first wheel's connections and frees its input.
        NetworkLibrary.NetworkAction(new EraseMachineAction { info = new EraseMachineInfo { machineIDs = new[] { second.instanceId } } });
        Assert.Empty(first.Get().axleConnector.connections);
        Assert.False(first.Get().axleConnector.inputOccupied);
    }

    [Fact]
    public void ThePlacementColourFollowsABlockedSpotAMissingPortAndAFreePort()
    {
        using var game = new MachineTests.Game();
        GenericMachineInstanceRef axleRef = MachineTests.Build("Axle", 5);
        WaterWheelBuilder builder = WheelBuilder();

        // Aiming at the axle's own cell is blocked, and the aim target is left where it was.
        builder.placementPosition = builder.lastAimTarget = new Vector3(5f, 0f, 0f);
        builder.OnUpdate();
        Assert.False(builder.previewIsClear);
        Assert.Equal(new Vector3(5f, 0f, 0f), builder.lastAimTarget);

        // At x 20 the spot is clear but has no axle port to align to.
        builder.placementPosition = builder.lastAimTarget = new Vector3(20f, 0f, 0f);
        builder.OnUpdate();
        Assert.True(builder.previewIsClear);
        Assert.False(builder.TryAlignAxlePort(ref builder.lastAimTarget));

        // With a connection added on the axle's own connector, the same aim at z -3 now snaps to z
        // -0.5 rather than -2.5, and the port found there is not occupied.
        axleRef.Get<AxleInstance>().axleConnector.AddConnection(axleRef);
        builder.placementPosition = builder.lastAimTarget = new Vector3(5f, 0f, -3f);
        builder.OnUpdate();
        Assert.Equal(new Vector3(5f, 0f, -0.5f), builder.lastAimTarget);
        Assert.False(builder.GetAxlePort(ref GridManager.Instance.gridInfoRef, builder.lastAimTarget).inputOccupied);
    }

    [Fact]
    public void AWheelOffTheWaterSweepsAheadToTheWaterWithinItsReach()
    {
        using var game = new MachineTests.Game();
        WaterWheelBuilder builder = WheelBuilder();
        // Water sits two cells ahead at z 32; a placement at z 30 is moved onto it. The water is
        // cleared before the assert so a failure does not leave it in the map.
        SetWater(true, new Vector3Int(30, 0, 32));
        var placement = new Vector3(30f, 0f, 30f);

        builder.AlignPlacementToWater(ref placement);

        SetWater(false, new Vector3Int(30, 0, 32));
        Assert.Equal(new Vector3(30f, 0f, 32f), placement);
    }

    /// <summary>
    /// Builds a fuel generator with five items of resource 4, then assemblers with recipe 701 at
    /// x+1 through x+assemblers in an unbroken row; with zero assemblers only the generator is
    /// built.
    /// </summary>
    internal static MachineInstanceRef<PowerGeneratorInstance> FuelledGenerator(int x, int assemblers)
    {
        var generator = MachineTests.Build<PowerGeneratorInstance>("Fuel Generator", x);
        generator.Get().GetFuelInventory().TryAddResourceOrQuantity(4, 5, out _);
        for (int i = 1; i <= assemblers; i++)
            MachineTests.Build("Assembler", x + i, recipe: 701);
        return generator;
    }

    /// <summary>
    /// Returns the first network whose devices contain the machine, or null when none does.
    /// </summary>
    internal static PowerNetwork NetworkOf(GenericMachineInstanceRef machine) => NetworkLookup.singleton.powerNetworkLookup.networks.Find(network => network.devices.Contains(machine));

    [Fact]
    public void MachinesOnEachOthersAxlePortsShareTheirGeneratorsOutputByDemandUntilOneIsErased()
    {
        using var game = new MachineTests.Game();
        // Three assemblers touch the generator in a row; the assembler at (-1, 0, 2) is placed
        // apart from them.
        var generator = FuelledGenerator(0, 3);
        GenericMachineInstanceRef apart = MachineTests.Build("Assembler", -1, 0, 2);
        Run(0.2f);

        PowerNetwork network = NetworkOf(generator.GetGenericRef());
        // Four devices: the generator gives 100 while three assemblers each ask 50 for recipe 701,
        // so usable is 150 and each gets 100 / 150 = 2/3.
        Assert.Equal(4, network.devices.Count);
        Assert.Equal(100f, network.maxAvailable);
        Assert.Equal(150f, network.maxUsable);
        Assert.Equal(50, network.powerTypeLookup.dict[701]);
        GenericMachineInstanceRef last = network.devices[3];
        Assert.Equal(2f / 3f, last.GetGridInfo().transientPowerRatio, 4);
        Assert.True(last.GetPowerInfo().hasValidPower);
        // The separate assembler gets nothing and sits alone in its own network.
        Assert.Equal(0f, apart.GetGridInfo().transientPowerRatio);
        Assert.Single(NetworkOf(apart).devices);

        // Erasing devices[1] breaks the chain: the generator is left alone and the last assembler
        // shares a two-device network with no supply, so its ratio drops to 0.
        NetworkLibrary.NetworkAction(new EraseMachineAction { info = new EraseMachineInfo { machineIDs = new[] { network.devices[1].instanceId } } });
        Run(0.2f);
        Assert.Equal(2, NetworkOf(last).devices.Count);
        Assert.Equal(0f, last.GetGridInfo().transientPowerRatio);
        Assert.False(last.GetPowerInfo().hasValidPower);
        Assert.Single(NetworkOf(generator.GetGenericRef()).devices);
    }

    /// <summary>
    /// Interacts at (x, 0, 0) and takes the first PowerMenu in the scene.
    /// </summary>
    static PowerMenu OpenPowerMenu(int x)
    {
        MachineTests.Interact(new Vector3(x, 0f, 0f));
        return Object.FindObjectOfType<PowerMenu>();
    }

    [Fact]
    public void InteractingWithAFuelGeneratorOpensThePowerMenuOnItsNetworkShowingItsSatisfactionAndUsage()
    {
        using var game = new MachineTests.Game();
        var generator = FuelledGenerator(6, 3);
        Run(0.2f);

        PowerMenu menu = OpenPowerMenu(6);

        Assert.True(menu.isVisible);
        Assert.Same(NetworkOf(generator.GetGenericRef()), NetworkLookup.singleton.referencedPowerNetwork);
        // Satisfaction is 2/3, shown as 67 and coloured two thirds of the way from red to green;
        // the accumulator text reads 100 of 150 kW.
        Assert.Equal(2f / 3f, menu.satisfactionFill.fillAmount, 4);
        Assert.Equal("67", menu.satisfactionText.text);
        Assert.Equal(Color.Lerp(Color.red, Color.green, 2f / 3f), menu.satisfactionFill.color);
        Assert.Equal("<b>100<color=#4d5eff>kW/</b>150kW", menu.accumulatorText.text);
        Assert.Equal(1f, menu.powerUsageInfos[0].powerUsage01.fillAmount, 4);
        Assert.Equal(0f, menu.powerUsageInfos[0].powerUsage02.fillAmount, 4);
        Assert.Equal(1f, menu.networkSpecificInfoCG.alpha);
        Assert.Equal(0f, menu.noNetworkMessage.alpha);
        menu.Close();
    }

    [Fact]
    public void InMultiplayerTheMenuRequestsTheNetworkTheCarouselMovedToAndClosesWhenItIsGone()
    {
        using var game = new MachineTests.Game();
        NetworkedPlayer player = game.Player;
        FuelledGenerator(6, 1);
        var other = FuelledGenerator(20, 3);
        Run(0.2f);
        PowerMenu menu = OpenPowerMenu(6);
        // Single player is switched off after opening, so moving the carousel has to go through
        // the player's powerNetworkLookupKey.
        FlowManager.isSinglePlayerGame = false;

        // Index 1 is the second generator's network; with three assemblers it also shows 67, while
        // the first network has one assembler and full supply.
        menu.powerNetworkIndex = 1;
        Engine.Frame(0.1f);
        Assert.Equal(1, player.powerNetworkLookupKey);
        Assert.Same(NetworkOf(other.GetGenericRef()), NetworkLookup.singleton.referencedPowerNetwork);
        Assert.Equal(1, menu._lastPowerNetworkIndex);
        Assert.Equal("67", menu.satisfactionText.text);

        // Erasing every device of the shown network removes it; two frames later the menu is
        // closed and the key is reset to -1.
        var erased = NetworkLookup.singleton.referencedPowerNetwork.devices.ConvertAll(device => device.instanceId).ToArray();
        NetworkLibrary.NetworkAction(new EraseMachineAction { info = new EraseMachineInfo { machineIDs = erased } });
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        Assert.False(menu.isVisible);
        Assert.Equal(-1, player.powerNetworkLookupKey);
        // Restores single player so later tests run in their usual mode.
        FlowManager.isSinglePlayerGame = true;
    }

    static MachineInstanceRef<HighVoltageCableInstance> Cable(int x, int z, Vector3 end)
    {
        // Builds the cable through an HVCBuildAction and reads its machineId back from
        // info.machines[0], where the action is expected to have filled it in.
        var machine = new NetworkBuildInfo.MachineData { resId = MachineTests.Def("High Voltage Cable").UniqueId, gridPosition = new Vector3Int(x, 0, z) };
        var info = new HvcBuildInfo { endPos = end, machines = new[] { machine } };
        NetworkLibrary.NetworkAction(new HVCBuildAction { info = info });
        return (MachineInstanceRef<HighVoltageCableInstance>)NetworkLibrary.GetGenericMachineInstance(info.machines[0].machineId);
    }

    [Fact]
    public void ACableCarriesItsGeneratorsPowerToTheMachineAtItsEnd()
    {
        using var game = new MachineTests.Game();
        var generator = FuelledGenerator(0, 0);
        // The cable starts at (1, 0, 0) next to the generator and the assembler is built at (1, 0,
        // 6); the network is expected to hold all three.
        Cable(1, 0, new Vector3(0f, 0f, 6f));
        GenericMachineInstanceRef assembler = MachineTests.Build("Assembler", 1, 0, 6);
        Run(0.2f);

        Assert.Equal(3, NetworkOf(generator.GetGenericRef()).devices.Count);
        Assert.True(assembler.GetPowerInfo().hasValidPower);
    }

    [Fact]
    public void ACableBetweenTwoPointsGetsItsMatricesAndThePoolHandsOutAndRecyclesHologramCables()
    {
        using var game = new MachineTests.Game();
        var cable = Cable(1, 1, new Vector3(0f, 0f, 4f));
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);

        // For a cable at (1, 0, 1) with end (0, 0, 4), the first matrix sits at (1, 1, 1) with z
        // scale 4, and the end matrix at (1, 1, 5).
        Assert.Equal(new Vector3(1f, 1f, 1f), cable.Get().cableMatrices[0].GetPosition());
        Assert.Equal(new Vector3(1f, 1f, 4f), cable.Get().cableMatrices[0].lossyScale);
        Assert.Equal(new Vector3(1f, 1f, 5f), cable.Get().myDef.machineList.visualsList[cable.instIndex].visDataB.endCableMatrix.GetPosition());

        HighVoltageCablePool pool = HighVoltageCablePool.instance;
        var holo = new HighVoltageCableHologramData { id = 7, cableState = HighVoltageCableHologramData.CableState.Working };
        // A requested hologram gets an active cable, and the pool records the hologram under its
        // id, 7.
        holo.cableInstance = pool.TryGetHVCInstance(holo);
        StreamableHighVoltageCable handedOut = holo.cableInstance;
        Assert.True(handedOut.gameObject.activeSelf);
        Assert.Same(holo, pool.flaggedHolograms[7]);

        // Flagging for recycle does not take the cable away at once: the next request still
        // returns it. The following frame deactivates it, clears cableInstance and the flag, and
        // returns it to the pool for GetHVCInstance.
        pool.FlagForRecycle(holo);
        Assert.Same(handedOut, pool.TryGetHVCInstance(holo));
        Engine.Frame(0.1f);
        Assert.False(handedOut.gameObject.activeSelf);
        Assert.Null(holo.cableInstance);
        Assert.Empty(pool.flaggedHolograms);
        Assert.Same(handedOut, pool.GetHVCInstance());
    }

    [Fact]
    public void RefreshingAHologramCablePutsItsSplinePointsOnTheGivenPoints()
    {
        using var game = new MachineTests.Game();
        StreamableHighVoltageCable cable = HighVoltageCablePool.instance.GetHVCInstance();
        cable.gameObject.SetActive(true);
        var start = new Vector3(2f, 3f, 2f);
        var controlA = new Vector3(3f, 1f, 2f);
        var controlB = new Vector3(6f, 1f, 2f);
        var end = new Vector3(7f, 3f, 2f);

        // RefreshWires places the start, both control points and the end exactly at the given
        // world positions.
        cable.RefreshWires(start, controlA, controlB, end, StreamedHologramData.MaterialType.Build, true);

        Assert.Equal(start, cable.startPt.WorldPosition);
        Assert.Equal(controlA, cable.controlPtA.WorldPosition);
        Assert.Equal(controlB, cable.controlPtB.WorldPosition);
        Assert.Equal(end, cable.endPt.WorldPosition);
    }

    [Fact]
    public void DeconstructingAGeneratorDetachesItsAxlePorts()
    {
        using var game = new MachineTests.Game();
        var generator = Generator("Power Generator", 0);
        GenericMachineInstanceRef axle = MachineTests.Build("Axle", 0, 0, 2);
        AxleConnector port = generator.Get().axleConnector;
        // Connecting an axle lists the port among the definition's visible connectors with status
        // Connected; erasing the generator empties and closes the port and clears that list.
        port.AddConnection(axle);
        Assert.Contains(port, generator.Get().myDef.funcContainer.visibleAxleConnectors);
        Assert.Equal(AxlePortStatus.Connected, port.status);

        NetworkLibrary.NetworkAction(new EraseMachineAction { info = new EraseMachineInfo { machineIDs = new[] { generator.instanceId } } });

        Assert.Empty(port.connections);
        Assert.Equal(AxlePortStatus.Closed, port.status);
        Assert.Empty(((PowerGeneratorDefinition)MachineTests.Def("Power Generator")).funcContainer.visibleAxleConnectors);
    }

    [Fact]
    public void TheBeaconAndTheVoltageStepperStandOnTheGridAndAPadPlaysItsArrivalEffect()
    {
        using var game = new MachineTests.Game();
        var beacon = MachineTests.Build<BeaconInstance>("Beacon", 0, 0, 3);
        var stepper = MachineTests.Build<VoltageStepperInstance>("Voltage Stepper", 2, 0, 3);
        var pad = MachineTests.Build("Teleporter Pad", 4, 0, 3);
        // The pad's effect is stopped first, so isPlaying afterwards shows that OnTeleportTo
        // started it.
        MachineTests.Run(0.2f);

        Assert.True(game.Machines.TryGetMachineAt(new Vector3Int(0, 0, 3), out GenericMachineInstanceRef beaconCell));
        Assert.Equal(MachineTypeEnum.Beacon, beaconCell.machineType);
        Assert.Equal(0, beacon.Get().numInventories);
        Assert.True(stepper.Get().isSteppingVoltage);
        Assert.True(stepper.Get().isOn);
        var padVisuals = Visuals<TeleporterPadVisuals>(pad);
        padVisuals.teleportToEffect.Stop();
        padVisuals.OnTeleportTo();
        Assert.True(padVisuals.teleportToEffect.isPlaying);

        // Erasing the stepper is expected to clear its cell from the grid's stepper lookup.
        NetworkLibrary.NetworkAction(new EraseMachineAction { info = new EraseMachineInfo { machineIDs = new[] { stepper.instanceId } } });
        Assert.False(GridManager.IsPowerStepperAt(new Vector3Int(2, 0, 3)));
    }

    [Fact]
    public void TheGridMaskCapturesTheFootprintsOfTheMachinesShownGroupedByMesh()
    {
        using var game = new MachineTests.Game();
        MachineTests.Build("Beacon", 0);
        MachineTests.Build("Beacon", 3);
        MachineTests.Build("Voltage Stepper", 6);
        Engine.Frame(0.1f);
        var mask = Object.FindObjectOfType<GridMaskCBManager>();

        // Two beacons and a stepper are expected to fall into a single instanced group of three,
        // with the second matrix at the beacon at x 3.
        mask.FindAllActiveRenderers();

        GridMaskCBManager.InstancedGroup group = Assert.Single(mask.instancedGroups);
        Assert.Equal(3, group.numInstances);
        Assert.Equal(new Vector3(3f, 0f, 0f), group.transformMatrices[1].GetPosition());
    }

    [Fact]
    public void TheCrankGeneratorsAxleHologramStretchesAConnectorAndHidesThemAtTheirOwnSize()
    {
        using var game = new MachineTests.Game();
        var preview = Visuals<AxleConnectorHologramPreview>(Generator("Power Generator", 0));
        var connector = preview.axleConnectors[0].GetComponent<AxleConnector>();

        // Setting connector 3 to length 9 leaves connector 0 at its length of 5; HideConnectors
        // puts it back to length 1 and deactivates it.
        preview.SetConnectorLength(0, 5);
        preview.SetConnectorLength(3, 9);
        Assert.Equal(5, connector.axlePortResource.length);

        preview.HideConnectors();
        Assert.Equal(1, connector.axlePortResource.length);
        Assert.False(connector.gameObject.activeSelf);
    }

    [Fact]
    public void TheTerminalSavesItsStateEnergyAndConfig()
    {
        using var game = new MachineTests.Game();
        var terminal = MachineTests.Build<ProductionTerminalInstance>("Production Terminal", 0);
        // State, energy and config are set to distinct values so the load can be checked field by
        // field after the terminal is erased and reloaded at the origin.
        terminal.Get().state = 7;
        terminal.Get().energy = 48.5f;
        terminal.Get().configId = 3;
        var save = new SaveState();
        game.Machines.SaveAll(save);
        game.Machines.Erase(terminal);

        game.Machines.LoadAll(save);

        Assert.True(game.Machines.TryGetMachineAt(Vector3Int.zero, out GenericMachineInstanceRef loadedRef));
        Assert.Equal(7, loadedRef.Get<ProductionTerminalInstance>().state);
        Assert.Equal(48.5f, loadedRef.Get<ProductionTerminalInstance>().energy);
        Assert.Equal(3, loadedRef.Get<ProductionTerminalInstance>().configId);
    }
}
