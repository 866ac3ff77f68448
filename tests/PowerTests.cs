using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerTests
{
    internal static MachineManager NewManager()
    {
        return new GameObject("Machines").AddComponent<MachineManager>();
    }

    internal static T NewDef<T>(string name) where T : ScriptableObject, new()
    {
        T def = new T();
        def.name = name;
        return def;
    }

    internal static void Run(float seconds, float dt = 0.1f)
    {
        for (float t = 0f; t < seconds - 1e-4f; t += dt)
            Engine.Frame(dt);
    }

    internal static void Clear(params Object[] objects)
    {
        foreach (Object obj in objects)
            Object.DestroyImmediate(obj is Component component ? component.gameObject : obj);
        BuildController.nearbyMachine = GenericMachineInstanceRef.Null;
    }

    [Fact]
    public void CrankingAGeneratorGivesPowerForItsDuration()
    {
        MachineManager manager = NewManager();
        PlayerHandler player = new GameObject("Player").AddComponent<PlayerHandler>();
        player.cranksPerMinuteAdjusted = 1f;
        var prefab = new GameObject("Crank Visuals").AddComponent<PowerGeneratorVisuals>();
        prefab.gameObject.SetActive(false);
        var def = NewDef<PowerGeneratorDefinition>("crank_generator");
        def.isCrankDriven = true;
        def.powerDuration = 30f;
        def.visualsPrefab = prefab;

        var machine = (MachineInstanceRef<PowerGeneratorInstance>)manager.Build(def, 0, new Vector3Int(2, 0, 2));
        Engine.Frame(0.1f);
        PowerGeneratorVisuals crank = (PowerGeneratorVisuals)def.machineList.visualsList[machine.instIndex].visuals;
        Assert.True(crank.interactable);
        Assert.False(machine.Get().powerInfo.hasValidPower);

        crank.Interact();
        Assert.Equal(12f, machine.Get().curPowerDuration, 3);
        Run(6f);
        Assert.True(machine.Get().powerInfo.hasValidPower);
        Assert.Equal(1f, machine.Get().powerRatio);
        Run(6.5f);
        Assert.False(machine.Get().powerInfo.hasValidPower);
        Assert.Equal(MachineInstanceStatus.Standby, machine.Get().powerInfo.machineInstanceStat);

        Clear(manager, player, prefab);
    }

    static PowerGeneratorDefinition FuelGenerator(MachineManager manager, out PowerGeneratorVisuals prefab)
    {
        prefab = new GameObject("Fuel Visuals").AddComponent<PowerGeneratorVisuals>();
        prefab.gameObject.SetActive(false);
        var def = NewDef<PowerGeneratorDefinition>("fuel_generator");
        def.UniqueId = 901;
        def.usesFuel = true;
        def.fuelConsumptionRate = 0.5f;
        def.visualsPrefab = prefab;
        return def;
    }

    [Fact]
    public void AFuelGeneratorBurnsOneItemOfFuelAfterAnotherAtItsRate()
    {
        MachineManager manager = NewManager();
        var def = FuelGenerator(manager, out var prefab);
        var machine = (MachineInstanceRef<PowerGeneratorInstance>)manager.Build(def, 0, new Vector3Int(4, 0, 0));
        Engine.Frame(0.1f);
        Assert.Equal(MachineInstanceStatus.WaitingForFuel, machine.Get().powerInfo.machineInstanceStat);

        Assert.True(machine.Get().AddResources(4, out _, 2));
        Run(3f);
        Assert.True(machine.Get().powerInfo.hasValidPower);
        Assert.Equal("Plantmatter", machine.Get().currentFuelInfo.name);
        Assert.Equal(0.5f, machine.Get().fuelLeft, 1);
        Assert.True(machine.Get().GetFuelInventory().Contains(4, 1));
        Assert.False(machine.Get().GetFuelInventory().Contains(4, 2));
        Run(5.5f);
        Assert.False(machine.Get().powerInfo.hasValidPower);
        Assert.False(machine.Get().GetFuelInventory().Contains(4));
        Assert.Equal(MachineInstanceStatus.WaitingForFuel, machine.Get().powerInfo.machineInstanceStat);

        Clear(manager, prefab);
    }

    [Fact]
    public void CrankingARunningGeneratorAddsAFullDurationAndAnnouncesIt()
    {
        MachineManager manager = NewManager();
        var def = NewDef<PowerGeneratorDefinition>("crank_generator");
        def.isCrankDriven = true;
        def.powerDuration = 30f;
        var announced = new List<GenericMachineInstanceRef>();
        def.crankStateChanged += announced.Add;
        var machine = (MachineInstanceRef<PowerGeneratorInstance>)manager.Build(def, 0, Vector3Int.zero);
        machine.Get().curPowerDuration = 5f;

        PowerGeneratorDefinition.ActivateCrank(machine);

        Assert.Equal(35f, machine.Get().curPowerDuration);
        Assert.Single(announced);
        Assert.Equal(machine.GetGenericRef(), announced[0]);
        Clear(manager);
    }

    [Fact]
    public void AFuelGeneratorLoadsItsFuelAndACrankGeneratorSavesWithoutFuelAndLoadsStopped()
    {
        MachineManager manager = NewManager();
        var fuelDef = FuelGenerator(manager, out var prefab);
        var crankDef = NewDef<PowerGeneratorDefinition>("crank_generator");
        crankDef.UniqueId = 902;
        crankDef.isCrankDriven = true;
        crankDef.powerDuration = 30f;
        var fueled = (MachineInstanceRef<PowerGeneratorInstance>)manager.Build(fuelDef, 0, new Vector3Int(6, 0, 0));
        var cranked = (MachineInstanceRef<PowerGeneratorInstance>)manager.Build(crankDef, 0, new Vector3Int(8, 0, 0));
        Engine.Frame(0.1f);
        fueled.Get().AddResources(4, out _, 1);
        Run(1f);
        cranked.Get().curPowerDuration = 20f;
        float fuelLeft = fueled.Get().fuelLeft;

        var save = new SaveState();
        manager.SaveAll(save);
        Clear(manager);
        MachineManager loaded = NewManager();
        loaded.RegisterMachineDefinition(fuelDef);
        loaded.RegisterMachineDefinition(crankDef);
        loaded.LoadAll(save);

        Assert.True(loaded.TryGetMachineAt(new Vector3Int(6, 0, 0), out GenericMachineInstanceRef fuelRef));
        Assert.Equal(fuelLeft, fuelRef.Get<PowerGeneratorInstance>().fuelLeft, 3);
        Assert.Equal(4, fuelRef.Get<PowerGeneratorInstance>().currentFuelInfo.UniqueId);
        Assert.True(loaded.TryGetMachineAt(new Vector3Int(8, 0, 0), out GenericMachineInstanceRef crankRef));
        Assert.Equal(0f, crankRef.Get<PowerGeneratorInstance>().curPowerDuration);
        Clear(loaded, prefab);
    }

    [Fact]
    public void TheGeneratorBuilderSnapsToTheNearestFreeAxlePortOfAPowerConsumer()
    {
        MachineManager manager = NewManager();
        var assembler = NewDef<AssemblerDefinition>("assembler");
        var generator = NewDef<PowerGeneratorDefinition>("crank_generator");
        generator.isCrankDriven = true;
        generator.maxAxleExtensionAmount = 2;
        manager.Build(assembler, 0, Vector3Int.zero);
        var builder = new PowerGeneratorBuilder { _myDef = generator, placementPosition = new Vector3(-3f, 0f, 0f) };

        builder.OnUpdate();
        Assert.Equal(new Vector3(-1f, 0f, 0f), builder.placementPosition);

        manager.Build(NewDef<BeaconDefinition>("beacon"), 0, new Vector3Int(-1, 0, 0));
        builder.placementPosition = new Vector3(0f, 0f, -2f);
        builder.OnUpdate();
        Assert.Equal(new Vector3(1f, 0f, 0f), builder.placementPosition);

        UnityEngine.InputSystem.Keyboard.current.ctrlKey.isPressed = true;
        builder.placementPosition = new Vector3(-3f, 0f, 0f);
        builder.OnUpdate();
        UnityEngine.InputSystem.Keyboard.current.ctrlKey.isPressed = false;
        Assert.Equal(new Vector3(-3f, 0f, 0f), builder.placementPosition);
        Clear(manager);
    }

    static WaterWheelBuilder WheelBuilder(WaterWheelDefinition wheel, out GameObject preview)
    {
        preview = new GameObject("Wheel Preview");
        var visuals = preview.AddComponent<WaterWheelVisuals>();
        var connector = new GameObject("Axle Connector").AddComponent<AxleConnector>();
        connector.transform.SetParent(preview.transform, false);
        connector.inputPortArrayIndex = 4;
        connector.inputDirection = Vector3.right;
        visuals.axleConnectors = new[] { connector };
        return new WaterWheelBuilder { _myDef = wheel, materialPreview = preview };
    }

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
        MachineManager manager = NewManager();
        var axle = NewDef<AxleDefinition>("axle");
        var wheel = NewDef<WaterWheelDefinition>("water_wheel");
        wheel.maxAxleExtensionAmount = 3;
        manager.Build(axle, 0, new Vector3Int(5, 0, 0));
        WaterWheelBuilder builder = WheelBuilder(wheel, out GameObject preview);
        builder.placementPosition = builder.lastAimTarget = new Vector3(5f, 0f, -3f);

        builder.OnUpdate();
        Assert.Equal(new Vector3(5f, 0f, -2.5f), builder.lastAimTarget);

        var first = (MachineInstanceRef<WaterWheelInstance>)manager.Build(wheel, 0, new Vector3Int(5, 0, -2));
        var second = (MachineInstanceRef<WaterWheelInstance>)manager.Build(wheel, 0, new Vector3Int(7, 0, -2));
        Assert.Equal(second.GetGenericRef(), first.Get().axleConnector.connections[0].machineRef);
        Assert.Equal(first.GetGenericRef(), second.Get().axleConnector.connections[0].machineRef);
        Assert.True(first.Get().axleConnector.inputOccupied);

        wheel.RotateBy(first.GetGenericRef(), 3);
        wheel.RotateBy(first.GetGenericRef(), 2);
        Assert.Equal(1, first.Get().gridInfo.currentUncheckedDir);

        manager.Deconstruct(second.instanceId);
        Assert.Empty(first.Get().axleConnector.connections);
        Assert.False(first.Get().axleConnector.inputOccupied);
        Clear(manager, preview);
    }

    [Fact]
    public void ThePlacementColourFollowsABlockedSpotAMissingPortAndAFreePort()
    {
        MachineManager manager = NewManager();
        var axle = NewDef<AxleDefinition>("axle");
        var wheel = NewDef<WaterWheelDefinition>("water_wheel");
        wheel.maxAxleExtensionAmount = 3;
        GenericMachineInstanceRef axleRef = manager.Build(axle, 0, new Vector3Int(5, 0, 0));
        WaterWheelBuilder builder = WheelBuilder(wheel, out GameObject preview);

        builder.placementPosition = builder.lastAimTarget = new Vector3(5f, 0f, 0f);
        builder.OnUpdate();
        Assert.False(builder.previewIsClear);
        Assert.Equal(new Vector3(5f, 0f, 0f), builder.lastAimTarget);

        builder.placementPosition = builder.lastAimTarget = new Vector3(20f, 0f, 0f);
        builder.OnUpdate();
        Assert.True(builder.previewIsClear);
        Assert.False(builder.TryAlignAxlePort(ref builder.lastAimTarget));

        axleRef.Get<AxleInstance>().axleConnector.AddConnection(axleRef);
        builder.placementPosition = builder.lastAimTarget = new Vector3(5f, 0f, -3f);
        builder.OnUpdate();
        Assert.Equal(new Vector3(5f, 0f, -0.5f), builder.lastAimTarget);
        Assert.False(builder.GetAxlePort(ref GridManager.Instance.gridInfoRef, builder.lastAimTarget).inputOccupied);
        Clear(manager, preview);
    }

    [Fact]
    public void AWheelOffTheWaterSweepsAheadToTheWaterWithinItsReach()
    {
        var wheel = NewDef<WaterWheelDefinition>("water_wheel");
        wheel.maxAxleExtensionAmount = 3;
        WaterWheelBuilder builder = WheelBuilder(wheel, out GameObject preview);
        SetWater(true, new Vector3Int(30, 0, 32));
        var placement = new Vector3(30f, 0f, 30f);

        builder.AlignPlacementToWater(ref placement);

        SetWater(false, new Vector3Int(30, 0, 32));
        Assert.Equal(new Vector3(30f, 0f, 32f), placement);
        Clear(preview);
    }

    internal static T Part<T>(Component owner, string name) where T : Component
    {
        var part = new GameObject(name).AddComponent<T>();
        part.transform.SetParent(owner.transform, false);
        return part;
    }

    static PowerMenu NewPowerMenu(int recipeId)
    {
        var menu = new GameObject("Power Menu").AddComponent<PowerMenu>();
        menu.satisfactionFill = Part<UnityEngine.UI.Image>(menu, "Satisfaction");
        menu.satisfactionText = Part<TMPro.TextMeshProUGUI>(menu, "Satisfaction Text");
        menu.productionFill = Part<UnityEngine.UI.Image>(menu, "Production");
        menu.productionText = Part<TMPro.TextMeshProUGUI>(menu, "Production Text");
        menu.accumulatorFill = Part<UnityEngine.UI.Image>(menu, "Accumulator");
        menu.accumulatorText = Part<TMPro.TextMeshProUGUI>(menu, "Accumulator Text");
        menu.networkSpecificInfoCG = Part<CanvasGroup>(menu, "Network Info");
        menu.noNetworkMessage = Part<CanvasGroup>(menu, "No Network");
        var usage = Part<MachineUsageInfoUI>(menu, "Usage");
        usage.gameObject.AddComponent<CanvasGroup>();
        usage.recipeID = recipeId;
        usage.powerUsage01 = Part<UnityEngine.UI.Image>(usage, "Usage 1");
        usage.powerUsage02 = Part<UnityEngine.UI.Image>(usage, "Usage 2");
        menu.powerUsageInfos = new[] { usage };
        return menu;
    }

    static PowerNetwork NewNetwork(float providing, int recipeId, int perMachine)
    {
        var network = new PowerNetwork { providingResources = providing, maxUsable = 100f, maxAvailable = 100f, totalUsedResources = 1500f };
        if (recipeId >= 0)
            network.powerTypeLookup.dict[recipeId] = perMachine;
        NetworkLookup.singleton.powerNetworkLookup.networks.Add(network);
        return network;
    }

    [Fact]
    public void ThePowerMenuShowsTheSatisfactionAndUsageOfTheReferencedNetwork()
    {
        MachineManager manager = NewManager();
        var recipe = new SchematicsRecipeData { recipeId = 77, resultId = 3, resIds = new[] { 1 }, resAmounts = new[] { 1 }, powerConsumption = 5 };
        Crafting.CraftingManager.recipeDictionary[3] = recipe;
        var assembler = (MachineInstanceRef<AssemblerInstance>)manager.Build(NewDef<AssemblerDefinition>("assembler"), 0, Vector3Int.zero);
        assembler.Get().SetRecipe(recipe);
        PowerNetwork network = NewNetwork(50f, 3, 10);
        network.devices.Add(assembler);
        NetworkLookup.singleton.referencedPowerNetwork = network;
        PowerMenu menu = NewPowerMenu(3);

        menu.OnOpen();

        Assert.True(menu.isVisible);
        Assert.Equal(0.5f, menu.satisfactionFill.fillAmount);
        Assert.Equal("50", menu.satisfactionText.text);
        Assert.Equal(Color.Lerp(Color.red, Color.green, 0.5f), menu.satisfactionFill.color);
        Assert.Equal(0.015f, menu.accumulatorFill.fillAmount, 4);
        Assert.Equal("<b>1.5<color=#4d5eff>MW/</b>100kW", menu.accumulatorText.text);
        Assert.Equal(0.05f, menu.powerUsageInfos[0].powerUsage01.fillAmount, 4);
        Assert.Equal(0.05f, menu.powerUsageInfos[0].powerUsage02.fillAmount, 4);
        Assert.Equal(1f, menu.networkSpecificInfoCG.alpha);
        Assert.Equal(0f, menu.noNetworkMessage.alpha);

        Crafting.CraftingManager.recipeDictionary.Remove(3);
        NetworkLookup.singleton.powerNetworkLookup.networks.Clear();
        NetworkLookup.singleton.referencedPowerNetwork = null;
        Clear(manager, menu);
    }

    [Fact]
    public void InMultiplayerTheMenuRequestsTheNetworkTheCarouselMovedToAndClosesWhenItIsGone()
    {
        NetworkedPlayer player = Session.Start();
        PowerNetwork first = NewNetwork(10f, -1, 0);
        PowerNetwork second = NewNetwork(90f, -1, 0);
        NetworkLookup.singleton.referencedPowerNetwork = first;
        PowerMenu menu = NewPowerMenu(3);
        menu.OnOpen();
        FlowManager.isSinglePlayerGame = false;

        menu.powerNetworkIndex = 1;
        menu.ProcessInput();
        Assert.Equal(1, player.powerNetworkLookupKey);
        Assert.Same(second, NetworkLookup.singleton.referencedPowerNetwork);
        Assert.Equal(1, menu._lastPowerNetworkIndex);

        NetworkLookup.singleton.referencedPowerNetwork = null;
        menu.powerNetworkIndex = 1;
        menu.ProcessInput();
        Assert.False(menu.isVisible);
        Assert.Equal(-1, player.powerNetworkLookupKey);

        FlowManager.isSinglePlayerGame = true;
        NetworkLookup.singleton.powerNetworkLookup.networks.Clear();
        Clear(menu);
        Session.End();
    }

    static StreamableHighVoltageCable NewCable()
    {
        var cable = new GameObject("Cable").AddComponent<StreamableHighVoltageCable>();
        cable.gameObject.SetActive(false);
        cable.meshFilter = cable.gameObject.AddComponent<MeshFilter>();
        cable.curvyGenerator = cable.gameObject.AddComponent<FluffyUnderware.Curvy.Generator.CurvyGenerator>();
        cable.startPt = Part<FluffyUnderware.Curvy.CurvySplineSegment>(cable, "Start");
        cable.controlPtA = Part<FluffyUnderware.Curvy.CurvySplineSegment>(cable, "Control A");
        cable.controlPtB = Part<FluffyUnderware.Curvy.CurvySplineSegment>(cable, "Control B");
        cable.endPt = Part<FluffyUnderware.Curvy.CurvySplineSegment>(cable, "End");
        return cable;
    }

    [Fact]
    public void ACableBetweenTwoPointsGetsItsMatricesAndThePoolHandsOutAndRecyclesHologramCables()
    {
        MachineManager manager = NewManager();
        var def = NewDef<HighVoltageCableDefinition>("high_voltage_cable");
        def.staticVisuals.localPosOffset = new Vector3(0f, 1f, 0f);
        var cable = (MachineInstanceRef<HighVoltageCableInstance>)manager.Build(def, 0, new Vector3Int(1, 0, 1));
        cable.Get().gridInfo.endPos = new Vector3(0f, 0f, 4f);
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);

        Assert.Equal(new Vector3(1f, 1f, 1f), cable.Get().cableMatrices[0].GetPosition());
        Assert.Equal(new Vector3(1f, 1f, 4f), cable.Get().cableMatrices[0].lossyScale);
        Assert.Equal(new Vector3(1f, 1f, 5f), def.machineList.visualsList[cable.instIndex].visDataB.endCableMatrix.GetPosition());

        var pool = new GameObject("Cable Pool").AddComponent<HighVoltageCablePool>();
        pool.prefab = NewCable();
        pool.poolStartSize = 1;
        Engine.Frame(0.1f);
        var holo = new HighVoltageCableHologramData { id = 7, cableState = HighVoltageCableHologramData.CableState.Working };
        holo.cableInstance = pool.TryGetHVCInstance(holo);
        StreamableHighVoltageCable handedOut = holo.cableInstance;
        Assert.True(handedOut.gameObject.activeSelf);
        Assert.Same(holo, pool.flaggedHolograms[7]);

        pool.FlagForRecycle(holo);
        Assert.Same(handedOut, pool.TryGetHVCInstance(holo));
        Engine.Frame(0.1f);
        Assert.False(handedOut.gameObject.activeSelf);
        Assert.Null(holo.cableInstance);
        Assert.Empty(pool.flaggedHolograms);
        Assert.Same(handedOut, pool.GetHVCInstance());
        Clear(manager, pool, pool.prefab, handedOut);
    }

    [Fact]
    public void RefreshingAHologramCablePutsItsSplinePointsOnTheGivenPoints()
    {
        StreamableHighVoltageCable cable = NewCable();
        cable.gameObject.SetActive(true);
        var start = new Vector3(2f, 3f, 2f);
        var controlA = new Vector3(3f, 1f, 2f);
        var controlB = new Vector3(6f, 1f, 2f);
        var end = new Vector3(7f, 3f, 2f);

        cable.RefreshWires(start, controlA, controlB, end, StreamedHologramData.MaterialType.Build, true);

        Assert.Equal(start, cable.startPt.WorldPosition);
        Assert.Equal(controlA, cable.controlPtA.WorldPosition);
        Assert.Equal(controlB, cable.controlPtB.WorldPosition);
        Assert.Equal(end, cable.endPt.WorldPosition);
        Clear(cable);
    }




    [Fact]
    public void DeconstructingAGeneratorDetachesItsAxlePorts()
    {
        MachineManager manager = NewManager();
        var prefab = new GameObject("Crank Visuals").AddComponent<PowerGeneratorVisuals>();
        prefab.gameObject.SetActive(false);
        var def = NewDef<PowerGeneratorDefinition>("crank_generator");
        def.isCrankDriven = true;
        def.visualsPrefab = prefab;
        var generator = (MachineInstanceRef<PowerGeneratorInstance>)manager.Build(def, 0, Vector3Int.zero);
        GenericMachineInstanceRef axle = manager.Build(NewDef<AxleDefinition>("axle"), 0, new Vector3Int(0, 0, 2));
        Engine.Frame(0.1f);
        AxleConnector port = generator.Get().axleConnector;
        port.AddConnection(axle);
        Assert.Contains(port, def.funcContainer.visibleAxleConnectors);
        Assert.Equal(AxlePortStatus.Connected, port.status);

        manager.Deconstruct(generator.instanceId);

        Assert.Empty(port.connections);
        Assert.Equal(AxlePortStatus.Closed, port.status);
        Assert.Empty(def.funcContainer.visibleAxleConnectors);
        Clear(manager, prefab);
    }



    [Fact]
    public void TheBeaconAndTheVoltageStepperStandOnTheGridAndAPadPlaysItsArrivalEffect()
    {
        MachineManager manager = NewManager();
        var beacon = (MachineInstanceRef<BeaconInstance>)manager.Build(NewDef<BeaconDefinition>("beacon"), 0, new Vector3Int(0, 0, 3));
        var stepper = (MachineInstanceRef<VoltageStepperInstance>)manager.Build(NewDef<VoltageStepperDefinition>("voltage_stepper"), 0, new Vector3Int(2, 0, 3));
        var padPrefab = new GameObject("Pad").AddComponent<TeleporterPadVisuals>();
        padPrefab.teleportToEffect = Part<ParticleSystem>(padPrefab, "Arrival");
        padPrefab.gameObject.SetActive(false);
        var padDef = NewDef<TeleporterPadDefinition>("teleporter_pad");
        padDef.visualsPrefab = padPrefab;
        var pad = (MachineInstanceRef<TeleporterPadInstance>)manager.Build(padDef, 0, new Vector3Int(4, 0, 3));
        Run(0.2f);

        Assert.True(manager.TryGetMachineAt(new Vector3Int(0, 0, 3), out GenericMachineInstanceRef beaconCell));
        Assert.Equal(MachineTypeEnum.Beacon, beaconCell.machineType);
        Assert.Equal(0, beacon.Get().numInventories);
        Assert.True(stepper.Get().isSteppingVoltage);
        Assert.True(stepper.Get().isOn);
        var padVisuals = (TeleporterPadVisuals)padDef.machineList.visualsList[pad.instIndex].visuals;
        padVisuals.teleportToEffect.Stop();
        padVisuals.OnTeleportTo();
        Assert.True(padVisuals.teleportToEffect.isPlaying);

        manager.Erase(stepper.GetGenericRef());
        Assert.False(GridManager.IsPowerStepperAt(new Vector3Int(2, 0, 3)));
        Clear(manager, padPrefab);
    }

    [Fact]
    public void TheGridMaskCapturesTheActiveRenderersOfItsMaterialGroupedByMesh()
    {
        var material = new Material { name = "grid mask" };
        var mesh = new Mesh { subMeshCount = 2 };
        var mask = new GameObject("Grid Mask").AddComponent<GridMaskCBManager>();
        mask.targetMaterial = material;
        mask.instancedGroups = new List<GridMaskCBManager.InstancedGroup>();
        var masked = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            var go = new GameObject("Masked " + i);
            go.transform.position = new Vector3(i, 0f, 0f);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = material;
            masked.Add(go);
        }
        masked[2].GetComponent<MeshRenderer>().enabled = false;
        var other = new GameObject("Other");
        other.AddComponent<MeshFilter>().sharedMesh = mesh;
        other.AddComponent<MeshRenderer>().sharedMaterial = new Material();

        mask.FindAllActiveRenderers();

        GridMaskCBManager.InstancedGroup group = Assert.Single(mask.instancedGroups);
        Assert.Same(mesh, group.mesh);
        Assert.Equal(2, group.submeshCount);
        Assert.Equal(2, group.numInstances);
        Assert.Equal(new Vector3(1f, 0f, 0f), group.transformMatrices[1].GetPosition());
        Clear(mask, other, masked[0], masked[1], masked[2]);
    }

    [Fact]
    public void TheAxleHologramStretchesAConnectorAndHidesThemAtTheirOwnSize()
    {
        var preview = new GameObject("Axle Preview").AddComponent<AxleConnectorHologramPreview>();
        var connector = Part<AxleConnector>(preview, "Connector");
        connector.size = 2;
        preview.axleConnectors = new[] { connector.gameObject };

        preview.SetConnectorLength(0, 5);
        preview.SetConnectorLength(3, 9);
        Assert.Equal(5, connector.axlePortResource.length);

        preview.HideConnectors();
        Assert.Equal(2, connector.axlePortResource.length);
        Assert.False(connector.gameObject.activeSelf);
        Clear(preview);
    }

    [Fact]
    public void TheTerminalSavesItsStateEnergyAndConfig()
    {
        MachineManager manager = NewManager();
        var def = NewDef<ProductionTerminalDefinition>("production_terminal");
        def.UniqueId = 903;
        var terminal = (MachineInstanceRef<ProductionTerminalInstance>)manager.Build(def, 0, Vector3Int.zero);
        terminal.Get().state = 7;
        terminal.Get().energy = 48.5f;
        terminal.Get().configId = 3;

        var save = new SaveState();
        manager.SaveAll(save);
        Clear(manager);
        MachineManager loaded = NewManager();
        loaded.RegisterMachineDefinition(def);
        loaded.LoadAll(save);

        Assert.True(loaded.TryGetMachineAt(Vector3Int.zero, out GenericMachineInstanceRef loadedRef));
        Assert.Equal(7, loadedRef.Get<ProductionTerminalInstance>().state);
        Assert.Equal(48.5f, loadedRef.Get<ProductionTerminalInstance>().energy);
        Assert.Equal(3, loadedRef.Get<ProductionTerminalInstance>().configId);
        Clear(loaded);
    }
}
