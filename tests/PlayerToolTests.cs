using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerToolTests
{
    class DigMode : TerrainManipulatorMode
    {
        public override int numTargetVoxels => _currentDimensions.x * _currentDimensions.y * _currentDimensions.z;
        public override void OnUse(bool isShooting, TerrainManipulator parentObj) { }
        public override void OnStopUsing() { }
        public override void OnTurnOff() { }
        public override void OnTurnOn() { }
        public override TerrainManipulator.Mode type => default;
        public override void Refresh(bool isUsing, bool isOn) { }
    }

    static TerrainManipulatorMode.DimensionOption Option(string name, int x, int y, int z)
    {
        return new TerrainManipulatorMode.DimensionOption { dimensions = new Vector3Int(x, y, z), namedSprite = new NamedSprite { itemName = name } };
    }

    [Fact]
    public void InspectorLooksPastLayersOutsideItsMaskAndNamesTheOre()
    {
        var worldObj = new GameObject("World");
        var world = worldObj.AddComponent<World>();
        var manager = new GameObject("Machines").AddComponent<MachineManager>();
        var ui = new GameObject("InspectorUI").AddComponent<InspectorUI>();
        Engine.Frame(0.02f);

        var camera = new GameObject("Camera");
        camera.transform.position = Vector3.zero;
        var inspector = camera.AddComponent<PlayerInspector>();
        inspector.playerCamera = camera.transform;
        inspector.collisionLayers = 1 << 0;
        inspector.oreMaxDistance = 50f;
        inspector.scannerInfo = new ScannerInfo();

        var copper = new ResourceInfo { UniqueId = 77, displayName = "Copper Ore" };
        var ore = new GameObject("Ore");
        ore.transform.position = new Vector3(0f, 0f, 10f);
        ore.AddComponent<BoxCollider>().size = Vector3.one;
        ore.AddComponent<DestructibleData>().resourceType = copper;

        var body = new GameObject("Body");
        body.layer = LayerMask.NameToLayer("PlayerBody");
        body.transform.position = new Vector3(0f, 0f, 3f);
        body.AddComponent<BoxCollider>().size = Vector3.one;

        var context = new PlayerInspector.InspectorContext();
        try
        {
            Assert.True(inspector.GetInspectorContext(ref context));
            Assert.True(context.hitDestructible);
            Assert.Same(ore.GetComponent<DestructibleData>(), context.destructibleHit);
            Assert.True(context.TryGetTargetName(out string name));
            Assert.Equal("Copper Ore", name);
            Assert.True(context.TryGetTargetIconResourceId(out int id));
            Assert.Equal(77, id);

            ore.SetActive(false);
            body.SetActive(false);
            Assert.False(inspector.GetInspectorContext(ref context));
            Assert.False(context.TryGetTargetName(out _));
        }
        finally
        {
            Object.Destroy(camera);
            Object.Destroy(ore);
            Object.Destroy(body);
            Object.Destroy(ui.gameObject);
            Object.Destroy(manager.gameObject);
            Object.Destroy(worldObj);
            Engine.Frame(0.02f);
        }
    }

    [Fact]
    public void LookingAtAMachineAScannableAndAVoxelNamesEachWithItsIcon()
    {
        var worldObj = new GameObject("World");
        var world = worldObj.AddComponent<World>();
        var manager = PowerTests.NewManager();
        var ui = new GameObject("InspectorUI").AddComponent<InspectorUI>();
        Engine.Frame(0.02f);

        var camera = new GameObject("Camera");
        var inspector = camera.AddComponent<PlayerInspector>();
        inspector.playerCamera = camera.transform;
        inspector.collisionLayers = 1 | 1 << manager.machineLayer;
        inspector.voxelandMaxDistance = 50f;
        inspector.scannerInfo = new ScannerInfo();

        var stone = new ResourceInfo { UniqueId = 12, displayName = "Stone" };
        var terrain = new GameObject("Terrain");
        terrain.transform.position = new Vector3(0.5f, 0.5f, 10.5f);
        terrain.AddComponent<BoxCollider>().size = Vector3.one;
        world.currentTerrain = terrain.AddComponent<Voxeland5.Voxeland>();
        GameData.voxelTypes[new Vector3Int(0, 0, 10)] = new VoxelMaterial { matType = VoxelMaterial.MaterialType.Stone, resourceType = stone };

        var plant = new GameObject("Plant");
        plant.transform.position = new Vector3(0f, 0f, 6f);
        plant.AddComponent<BoxCollider>().size = Vector3.one;
        plant.AddComponent<ScannableData>().resourceType = new ResourceInfo { UniqueId = 40, displayName = "Kindlevine" };

        var def = PowerTests.NewDef<PowerGeneratorDefinition>("crank_generator");
        def.UniqueId = 903;
        var machine = manager.Build(def, 0, new Vector3Int(20, 0, 0));
        var body = new GameObject("Generator");
        body.layer = manager.machineLayer;
        body.transform.position = new Vector3(0f, 0f, 3f);
        body.AddComponent<Frobbable>().streamData = new StreamableData { _instanceRef = machine };
        body.AddComponent<BoxCollider>().size = Vector3.one;

        var context = new PlayerInspector.InspectorContext();
        try
        {
            var seen = new List<(string, int)>();
            foreach (GameObject front in new[] { body, plant, terrain })
            {
                Assert.True(inspector.GetInspectorContext(ref context));
                Assert.True(context.TryGetTargetName(out string name));
                Assert.True(context.TryGetTargetIconResourceId(out int id));
                seen.Add((name, id));
                front.SetActive(false);
            }
            Assert.Equal(new[] { ("Generator", 903), ("Kindlevine", 40), ("Stone", 12) }, seen);
            Assert.Equal(new Vector3Int(0, 0, 10), context.voxelCoord);
            Assert.False(inspector.GetInspectorContext(ref context));
        }
        finally
        {
            GameData.voxelTypes.Remove(new Vector3Int(0, 0, 10));
            PowerTests.Clear(manager, camera, terrain, plant, body, ui, worldObj);
        }
    }

    [Fact]
    public void ThePlayerTargetsTheFrobbableThenTheCrankAndInteractingCranksIt()
    {
        Session.Start();
        Player previous = Player._instance;
        var player = new GameObject("Player").AddComponent<Player>();
        player.cam = player.gameObject.AddComponent<Camera>();
        var interaction = player.gameObject.AddComponent<PlayerInteraction>();
        interaction._interactionRange = 10f;
        interaction.defaultMask = 1;
        var handler = new GameObject("Handler").AddComponent<PlayerHandler>();
        handler.cranksPerMinuteAdjusted = 1f;
        MachineManager manager = PowerTests.NewManager();
        var prefab = new GameObject("Crank Visuals").AddComponent<PowerGeneratorVisuals>();
        prefab.gameObject.AddComponent<BoxCollider>().size = Vector3.one;
        prefab.gameObject.SetActive(false);
        var def = PowerTests.NewDef<PowerGeneratorDefinition>("crank_generator");
        def.isCrankDriven = true;
        def.powerDuration = 30f;
        def.visualsPrefab = prefab;
        var machine = (MachineInstanceRef<PowerGeneratorInstance>)manager.Build(def, 0, new Vector3Int(2, 0, 2));
        Engine.Frame(0.1f);
        var crank = (PowerGeneratorVisuals)def.machineList.visualsList[machine.instIndex].visuals;
        player.transform.position = crank.transform.position + new Vector3(0f, 0f, -5f);
        var frob = new GameObject("Lever").AddComponent<Frobbable>();
        frob.transform.position = crank.transform.position + new Vector3(0f, 0f, -2f);
        frob.SetSettings(Vector3.zero, Vector3.one);
        try
        {
            Engine.Frame(0.1f);
            Assert.Same(frob, interaction.targetInteractable);
            Assert.Contains(frob, interaction.outlinedInteractables);

            frob.gameObject.SetActive(false);
            Engine.Frame(0.1f);
            Assert.Same(crank, interaction.targetInteractable);
            NetworkLibrary.NetworkAction(new InteractAction { info = new InteractInfo { machineID = machine.instanceId } });
            Assert.Equal(12f, machine.Get().curPowerDuration, 3);
        }
        finally
        {
            PowerTests.Clear(manager, prefab, frob, handler, player);
            Player._instance = previous;
            Session.End();
        }
    }

    [Fact]
    public void FrobbableTakesItsLayerAndReusesOneTriggerCollider()
    {
        var obj = new GameObject("Crank");
        var frob = obj.AddComponent<Frobbable>();
        frob.SetLayer(5);
        frob.SetSettings(Vector3.up, Vector3.one * 2f);
        frob.SetSettings(Vector3.zero, Vector3.one);
        IInteractable interactable = frob;

        Assert.Equal(5, obj.layer);
        Assert.True(frob.boxCollider.isTrigger);
        Assert.Equal(Vector3.one, frob.boxCollider.size);
        Assert.True(interactable.interactable);
        Assert.Same(obj.transform, interactable.transform);
        Assert.Equal(GenericMachineInstanceRef.Null, frob.myMachineRef);
        Object.Destroy(obj);
    }

    [Fact]
    public void FogBoxWeightIsMeasuredInTheBoxsOwnRotatedSpace()
    {
        var obj = new GameObject("FogBox");
        var box = obj.AddComponent<FogOverrideBox>();
        obj.transform.position = new Vector3(10f, 0f, 0f);
        obj.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        obj.transform.localScale = new Vector3(4f, 4f, 4f);
        box.fadeDistances = Vector3.one;

        Vector3 inside = obj.transform.position + obj.transform.rotation * new Vector3(0.5f, 3f, 2f);
        Assert.Equal(0.5f, box.Evaluate(inside), 3);
        Assert.Equal(0f, box.Evaluate(obj.transform.position + obj.transform.rotation * new Vector3(-0.5f, 1f, 1f)));
        Object.Destroy(obj);
    }

    [Fact]
    public void DarkModeFollowsTheSettingEachFrame()
    {
        var fog = new GameObject("Fog").AddComponent<PlayerFog>();
        var volume = new GameObject("DarkVolume").AddComponent<UnityEngine.Rendering.PostProcessing.PostProcessVolume>();
        fog.darkModePostProcessVolume = volume;
        int before = PlayerPrefs.GetInt(nameof(Settings.DarkModeToggleSetting), -1);
        try
        {
            Engine.Frame(0.02f);
            Assert.True(volume.gameObject.activeSelf);
            PlayerPrefs.SetInt(nameof(Settings.DarkModeToggleSetting), 1);
            Engine.Frame(0.02f);
            Assert.True(fog._isInDarkMode && volume.gameObject.activeSelf);
            PlayerPrefs.SetInt(nameof(Settings.DarkModeToggleSetting), 0);
            Engine.Frame(0.02f);
            Assert.False(fog._isInDarkMode || volume.gameObject.activeSelf);
        }
        finally
        {
            PlayerPrefs.SetInt(nameof(Settings.DarkModeToggleSetting), before);
            Object.Destroy(fog.gameObject);
            Object.Destroy(volume.gameObject);
        }
    }

    [Fact]
    public void PressingThePickaxeSwingsThenTheImpactDigsTheItemsCellAndRubbleFollows()
    {
        Player previous = Player._instance;
        var host = new NetworkTests.Host();
        Player player = Player.instance;
        player.cam = player.gameObject.AddComponent<Camera>();
        var equipment = player.equipment = player.gameObject.AddComponent<PlayerEquipment>();
        var worldObj = new GameObject("World");
        worldObj.AddComponent<World>().bounds = new Bounds(Vector3.zero, Vector3.one * 100f);
        var arms = new GameObject("Arms");
        var animator = arms.AddComponent<Animator>();
        var pickaxe = equipment.pickaxe = arms.AddComponent<Pickaxe>();
        pickaxe.item = new GameObject("Pickaxe Item");
        pickaxe.item.transform.position = new Vector3(2.5f, 1.2f, 3.7f);
        var info = new PickaxeInfo { digPower = 3, handAnimator = animator, itemAnimator = animator };
        pickaxe.info = info;
        pickaxe.impactSoundParams.eventReference = new FMODUnity.EventReference { Path = "event:/SFX/Pickaxe Impact" };
        var cell = new Vector3Int(2, 1, 3);
        GameData.voxelTypes[cell] = new VoxelMaterial { matType = VoxelMaterial.MaterialType.Stone, resourceType = GameData.instance.resources.AllContainedSOs[0] };
        Engine.Frame(0.02f);
        try
        {
            equipment.Equip(info);
            equipment.Select(info);
            Assert.Equal(3, equipment.digPower);
            info.OnPress();
            Engine.Frame(0.2f);
            Assert.Equal(Vector3.zero, pickaxe.effectsXfm.position);
            Assert.NotSame(VoxelMaterial.Air, World.ins.GetVoxelByGlobalCoordinate(cell));
            Engine.Frame(0.15f);
            Assert.True(pickaxe.decal1.activeSelf ^ pickaxe.decal2.activeSelf);
            Assert.True(pickaxe.impactSoundParams.IsPlaying);
            Assert.Same(VoxelMaterial.Air, World.ins.GetVoxelByGlobalCoordinate(cell));
            Assert.Equal(cell + (pickaxe.item.transform.position - cell).normalized * 0.1f, pickaxe.effectsXfm.position);
            Engine.Frame(0.15f);
            Assert.True(pickaxe.rubble.isPlaying);
            Assert.False(pickaxe.decal1.activeSelf || pickaxe.decal2.activeSelf);
            Engine.Frame(0.2f);
            Assert.False(equipment.isMiningSwinging);

            equipment.Unequip(info);
            Assert.Equal(1, equipment.digPower);
        }
        finally
        {
            GameData.voxelTypes.Remove(cell);
            host.Dispose();
            PowerTests.Clear(worldObj, arms, pickaxe.item);
            Player._instance = previous;
        }
    }

    [Fact]
    public void PressingTheHeadlampTurnsItAndItsSoundOnThenOff()
    {
        Player previous = Player._instance;
        UISoundPlayer previousSound = UISoundPlayer.instance;
        var player = new GameObject("Player").AddComponent<Player>();
        var equipment = player.equipment = player.gameObject.AddComponent<PlayerEquipment>();
        var headlamp = equipment.headlamp = player.gameObject.AddComponent<Headlamp>();
        headlamp.toggleSoundParams.eventReference = new FMODUnity.EventReference { Path = "event:/SFX/Headlamp" };
        player.gameObject.AddComponent<UISoundPlayer>();
        var info = new HeadlampInfo();
        try
        {
            equipment.Equip(info);
            Assert.True(equipment.doNotUnequipFlashlight.t);
            info.OnPress();
            Assert.True(headlamp.isOn && headlamp.mainObj.activeSelf && headlamp.toggleSoundParams.IsPlaying);
            info.OnPress();
            Assert.False(headlamp.isOn || headlamp.mainObj.activeSelf || headlamp.toggleSoundParams.IsPlaying);
        }
        finally
        {
            Object.DestroyImmediate(player.gameObject);
            Player._instance = previous;
            UISoundPlayer.instance = previousSound;
        }
    }

    [Fact]
    public void ACameraForcesItsFogOnlyWhileItRenders()
    {
        bool before = RenderSettings.fog;
        var fog = new GameObject("Camera").AddComponent<ForceCameraFog>();
        fog.enableFog = !before;
        fog.OnPreRender();
        Assert.Equal(!before, RenderSettings.fog);
        fog.OnPostRender();
        Assert.Equal(before, RenderSettings.fog);
        Object.Destroy(fog.gameObject);
    }

    [Fact]
    public void LampEasesTowardFullAndBackWithIntensityAndRange()
    {
        var obj = new GameObject("Headlamp(Clone)");
        var lamp = obj.AddComponent<HCD>();
        lamp.dynamicLight = obj.AddComponent<Light>();
        lamp.minIntensity = 0f;
        lamp.maxIntensity = 2f;
        lamp.minRange = 1f;
        lamp.maxRange = 21f;
        lamp.volumeSmoother = 10f;
        Engine.Frame(0.02f);
        Assert.False(lamp.dynamicLight.enabled);
        Assert.Equal(1f, lamp.dynamicLight.range);

        lamp.TurnOn();
        Assert.True(lamp.isActive);
        for (int i = 0; i < 20; i++)
        {
            Engine.Frame(0.05f);
            lamp.OnUpdate(true);
        }
        Assert.True(lamp.dynamicLight.enabled);
        Assert.True(lamp.dynamicLight.intensity > 1.9f && lamp.dynamicLight.intensity <= 2f);
        Assert.True(lamp.dynamicLight.range > 20f && lamp.dynamicLight.range <= 21f);

        lamp.TurnOff();
        for (int i = 0; i < 20; i++)
        {
            Engine.Frame(0.05f);
            lamp.OnUpdate(true);
        }
        Assert.False(lamp.dynamicLight.enabled);
        Assert.False(lamp.isActive);
        Assert.True(lamp.dynamicLight.intensity < 0.1f);
        Object.Destroy(obj);
    }

    [Fact]
    public void RailRunnerAndVehicleAreActiveOnlyWhileEquippedAndSelected()
    {
        Player previous = Player._instance;
        var player = new GameObject("Player").AddComponent<Player>();
        var equipment = player.equipment = player.gameObject.AddComponent<PlayerEquipment>();
        var runner = equipment.railRunner = player.gameObject.AddComponent<RailRunner>();
        var vehicle = equipment.personalVehicle = player.gameObject.AddComponent<PersonalVehicle>();
        var runnerInfo = new RailRunnerInfo();
        var vehicleInfo = new PersonalVehicleInfo();
        try
        {
            Assert.False(runner.hasInInventory);
            equipment.Equip(runnerInfo);
            equipment.Equip(vehicleInfo);
            equipment.Select(runnerInfo);
            Engine.Frame(0.02f);
            Assert.True(runner.isActive && runnerInfo.isPassiveEquipment);
            Assert.True(vehicle.isEquipped && !vehicle.isActive);

            equipment.Unequip(runnerInfo);
            Engine.Frame(0.02f);
            Assert.False(runner.isActive || runner.isSelected || runnerInfo.isPassiveEquipment);
            equipment.Select(vehicleInfo);
            Engine.Frame(0.02f);
            Assert.True(vehicle.isActive);
        }
        finally
        {
            Object.DestroyImmediate(player.gameObject);
            Player._instance = previous;
        }
    }

    [Fact]
    public void MoleDimensionsGoByNameAndDigDurationFallsWithHardness()
    {
        var contextObj = new GameObject("Context");
        GameContext previous = GameContext.instance;
        var context = contextObj.AddComponent<GameContext>();
        var mode = new DigMode();
        mode.dimensionsOptions = new List<TerrainManipulatorMode.DimensionOption> { Option("Small", 1, 1, 1), Option("Wide", 3, 1, 3) };
        try
        {
            mode._currentProgress = 0.5f;
            mode.Setup();
            Assert.Equal(0f, mode.currentProgress);
            Assert.Equal(2, mode.GetValidSizeOptions().Count);

            mode.SetCurrentDimensions("Wide");
            Assert.Equal(new Vector3Int(3, 1, 3), mode.currentDimensions);
            Assert.Equal("Wide", mode.GetCurrentDimensionsByName());
            Assert.Equal(0.01f * 3f / Mathf.Log(250f, 2.5f), mode.perVoxelActionDuration, 5);
            Assert.Equal(mode.perVoxelActionDuration * 9f, mode.currentDigDuration, 5);

            mode.SetCurrentDimensions("Huge");
            Assert.Equal(new Vector3Int(3, 1, 3), mode.currentDimensions);

            mode.SetCurrentDimensions(new Vector3Int(1, 1, 1));
            Assert.Equal("Small", mode.GetCurrentDimensionsByName());

            mode.totalVoxelHardness = 0;
            Assert.Equal(0.01f, mode.perVoxelActionDuration, 5);
            mode.logarithmicReductionBase = 1f;
            mode.totalVoxelHardness = 250;
            mode.SetCurrentDimensions("Wide");
            Assert.Equal(new Vector3Int(1, 1, 1), mode.currentDimensions);
        }
        finally
        {
            Object.Destroy(contextObj);
            Engine.Frame(0.02f);
            GameContext.instance = previous;
        }
    }

    [Fact]
    public void AMoleDigSentByThePlayerIsRefusedForASizeItsShapeLacksAndClearsItsCellsOtherwise()
    {
        Session.Start();
        var cells = new[] { Vector3Int.zero, new Vector3Int(1, 0, 0), Vector3Int.one };
        foreach (Vector3Int cell in cells)
            GameData.voxelTypes[cell] = new VoxelMaterial { matType = VoxelMaterial.MaterialType.Stone };
        int discovered = TerrainManipulator.discoveredMineQuantity;
        try
        {
            foreach ((MOLEActionInfo.Shape shape, int size, int left) in new[] { (MOLEActionInfo.Shape.Cube, 3, 3), (MOLEActionInfo.Shape.Cube, 2, 2), (MOLEActionInfo.Shape.Sphere, 3, 0) })
            {
                NetworkLibrary.NetworkAction(new MOLEAction { info = new MOLEActionInfo { shape = shape, currentSize = size, centerPt = new Vector3(1.5f, 0.5f, 0.5f), intMax = Vector3Int.one } });
                Assert.Equal(left, System.Array.FindAll(cells, GameData.voxelTypes.ContainsKey).Length);
                Assert.Equal(left == 3, GameData.voxelTypes.ContainsKey(cells[1]));
            }
        }
        finally
        {
            foreach (Vector3Int cell in cells)
                GameData.voxelTypes.Remove(cell);
            TerrainManipulator.discoveredMineQuantity = discovered;
            Session.End();
        }
    }

    [Fact]
    public void TheMoleVoxelcastReachesTwiceItsRange()
    {
        TerrainProxy previous = TerrainProxy.instance;
        var proxy = new GameObject("Terrain").AddComponent<TerrainProxy>();
        proxy.transform.position = new Vector3(0f, 0f, 15f);
        proxy.gameObject.AddComponent<BoxCollider>().size = Vector3.one;
        var mode = new DigMode();
        Engine.Frame(0.02f);
        try
        {
            Assert.True(mode.Voxelcast(Vector3.zero, Vector3.forward, out Vector3 hitPos, out Vector3 normal));
            Assert.Equal(new Vector3(0f, 0f, 14.5f), hitPos);
            Assert.Equal(-Vector3.forward, normal);
            mode.range = 7;
            Assert.False(mode.Voxelcast(Vector3.zero, Vector3.forward, out _, out _));
        }
        finally
        {
            Object.Destroy(proxy.gameObject);
            Engine.Frame(0.02f);
            TerrainProxy.instance = previous;
        }
    }

    [Fact]
    public void CameraFollowsAtDistance24KeepingItsSide()
    {
        var target = new GameObject("Target");
        var rigObj = new GameObject("Rig");
        rigObj.transform.position = new Vector3(0f, 0f, 10f);
        var rig = rigObj.AddComponent<CameraRig>();
        rig.followXfm = target.transform;
        rig.smoothTime = 0.01f;
        Engine.Frame(0.02f);

        for (int i = 0; i < 5; i++)
        {
            Engine.Frame(0.02f);
            rig.FixedUpdatePos();
            rig.SnapToPos();
            Assert.True(rig.nextFixedUpdatePosition.z > 0f);
            Assert.Equal(24f, rig.nextFixedUpdatePosition.magnitude, 3);
        }
        Object.Destroy(rigObj);
        Object.Destroy(target);
    }

    [Fact]
    public void IKEffectorCountsAsUsedOnlyForItsTargetWithWeight()
    {
        var obj = new GameObject("Body");
        var ik = obj.AddComponent<PlayerIK>();
        ik.ikSystem = obj.AddComponent<RootMotion.FinalIK.FullBodyBipedIK>();
        ik.ikSystem.solver.leftHandEffector.positionWeight = 1f;
        Engine.Frame(0.02f);
        Assert.Equal(0f, ik.leftHand.positionWeight);

        var grip = new GameObject("Grip").transform;
        ik.SetEffector(grip, PlayerIK.Effector.LeftHand, 1f, 0.5f);
        ik.SetEffector(null, PlayerIK.Effector.RightFoot, 0f, 0f);
        Assert.True(ik.EffectorInUse(PlayerIK.Effector.LeftHand, grip));
        Assert.False(ik.EffectorInUse(PlayerIK.Effector.LeftHand));
        Assert.False(ik.EffectorInUse(PlayerIK.Effector.RightFoot));
        Assert.Same(grip, ik.leftHand.target);
        Assert.Equal(0.5f, ik.leftHand.rotationWeight);

        var tool = obj.AddComponent<ThirdPersonTool>();
        Assert.False(tool.IsActive());
        tool.isVisible = true;
        Assert.True(tool.IsActive());
        var mole = obj.AddComponent<ThirdPersonMOLE>();
        mole.isVisible = true;
        mole.currentSpeed = 0.05f;
        Assert.False(mole.IsActive());
        mole.currentSpeed = 0.1f;
        Assert.True(mole.IsActive());
        Object.Destroy(obj);
        Object.Destroy(grip.gameObject);
    }
}
