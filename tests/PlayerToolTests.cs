/*
 * Runs the local player's tools and camera helpers through real frames of a started session. The
 * tests cover fog box weighting and dark mode, the arms camera dropping fog for its own render,
 * the pickaxe swing and dig, and headlamp, flashlight, HCD lamp, rail runner and vehicle
 * selection. They also cover MOLE sizes, dig durations, the networked dig action, the radial menus
 * and a held dig, plus the camera rig's follow distance, its pre-render hook and the tools shown
 * on a remote body. Give runs console commands and then one frame, and Press holds a Rewired
 * button for one 0.1 s frame. Tests that change voxels or saved preferences put them back in
 * finally blocks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerToolTests
{
    [Fact]
    public void ThePlayerInTheCaveFogBoxWeighsItFullyAndOutsideItNothing()
    {
        NetworkedPlayer local = Session.Start();
        PlayerFog fog = Player.instance.playerFog;
        Engine.Frame(0.02f);
        // The start position is outside the scene's single fog box, so its weight is 0. Moving
        // down to y = -10 puts the player inside, and the weight becomes 1.
        Assert.Same(Object.FindObjectOfType<FogOverrideBox>(), Assert.Single(fog._fogBoxes));
        Assert.Equal(new[] { 0f }, fog._fogBoxWeights);
        local.transform.position = new Vector3(0f, -10f, 0f);
        Engine.Frame(0.02f);
        Assert.Equal(new[] { 1f }, fog._fogBoxWeights);
        Session.End();
    }

    [Fact]
    public void DarkModeFollowsTheSettingEachFrame()
    {
        Session.Start();
        PlayerFog fog = Player.instance.playerFog;
        GameObject volume = fog.darkModePostProcessVolume.gameObject;
        // Reads the stored setting, with -1 when absent, so the finally block can write it back.
        // Dark mode and its post-process volume follow the preference on the next frame.
        int before = PlayerPrefs.GetInt(nameof(Settings.DarkModeToggleSetting), -1);
        try
        {
            PlayerPrefs.SetInt(nameof(Settings.DarkModeToggleSetting), 1);
            Engine.Frame(0.02f);
            Assert.True(fog._isInDarkMode && volume.activeSelf);
            PlayerPrefs.SetInt(nameof(Settings.DarkModeToggleSetting), 0);
            Engine.Frame(0.02f);
            Assert.False(fog._isInDarkMode || volume.activeSelf);
        }
        finally
        {
            PlayerPrefs.SetInt(nameof(Settings.DarkModeToggleSetting), before);
            Session.End();
        }
    }

    [Fact]
    public void TheArmsCameraForcesItsFogOnlyWhileItRenders()
    {
        Session.Start();
        bool before = RenderSettings.fog;
        RenderSettings.fog = true;
        var fog = Player.instance.armsCam.GetComponent<ForceCameraFog>();
        // The arms camera's pre-render hook turns global fog off, and its post-render hook turns
        // it back on.
        fog.OnPreRender();
        Assert.False(RenderSettings.fog);
        fog.OnPostRender();
        Assert.True(RenderSettings.fog);
        RenderSettings.fog = before;
        Session.End();
    }

    internal static void Give(string tools)
    {
        // One line can hold several commands separated by semicolons. The frame after the command
        // lets the results reach the inventory and toolbar before the caller asserts.
        CommandTerminal.Terminal.Shell.RunCommand(tools);
        Engine.Frame(0.02f);
    }

    [Fact]
    public void TheUseKeySwingsTheToolbarsPickaxeThenTheImpactDigsTheItemsCellAndRubbleFollows()
    {
        NetworkedPlayer local = Session.Start();
        PlayerEquipment equipment = Player.instance.equipment;
        Pickaxe pickaxe = equipment.pickaxe;
        var info = (PickaxeInfo)pickaxe.info;
        // Places the player next to cell (21, 3, 20), the cell the asserts expect the pickaxe to
        // dig. The cell's material is saved so the finally block can restore it.
        local.transform.position = new Vector3(21.5f, 3.2f, 20.7f);
        var cell = new Vector3Int(21, 3, 20);
        VoxelMaterial ore = GameData.voxelTypes[cell];
        try
        {
            Give("add Pickaxe 1 true");
            HudTests.Press(RewiredConsts.Action.ToolbarSlot + 1);
            Assert.Equal(3, equipment.digPower);
            Assert.Equal((0, info.UniqueId), (local.toolbarSettings.selectedIndex, local.toolID));
            HudTests.Press(RewiredConsts.Action.Use);
            // Timeline of the swing. At 0.2 s the cell still holds ore. By 0.35 s the impact has
            // shown exactly one decal, played its sound, turned the cell to air and placed the
            // effects 0.1 units from the cell toward the pickaxe. By 0.5 s the rubble plays and
            // both decals are hidden. After another 0.22 s the swing has ended.
            Engine.Frame(0.2f);
            Assert.True(info.isSwinging);
            Assert.NotSame(VoxelMaterial.Air, World.ins.GetVoxelByGlobalCoordinate(cell));
            Engine.Frame(0.15f);
            Assert.True(pickaxe.decal1.activeSelf ^ pickaxe.decal2.activeSelf);
            Assert.True(pickaxe.impactSoundParams.IsPlaying);
            Assert.Same(VoxelMaterial.Air, World.ins.GetVoxelByGlobalCoordinate(cell));
            Assert.Equal(cell + (pickaxe.transform.position - cell).normalized * 0.1f, pickaxe.effectsXfm.position);
            Engine.Frame(0.15f);
            Assert.True(pickaxe.rubble.isPlaying);
            Assert.False(pickaxe.decal1.activeSelf || pickaxe.decal2.activeSelf);
            Engine.Frame(0.2f);
            Engine.Frame(0.02f);
            Assert.False(equipment.isMiningSwinging || info.isSwinging);
        }
        finally
        {
            GameData.voxelTypes[cell] = ore;
            Session.End();
        }
    }

    [Fact]
    public void TheUseKeyTogglesTheSelectedHeadlampAndItsSoundAndLightsTheSelectedFlashlight()
    {
        Session.Start();
        PlayerEquipment equipment = Player.instance.equipment;
        Headlamp headlamp = equipment.headlamp;
        Give("add Headlamp 1 true; add Flashlight 1 true");
        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 1);
        // Selecting the headlamp slot sets the flag that keeps the flashlight equipped. Each Use
        // then switches the lamp, its object and its toggle sound together.
        Assert.True(equipment.doNotUnequipFlashlight.t);
        HudTests.Press(RewiredConsts.Action.Use);
        Assert.True(headlamp.isOn && headlamp.mainObj.activeSelf && headlamp.toggleSoundParams.IsPlaying);
        HudTests.Press(RewiredConsts.Action.Use);
        Assert.False(headlamp.isOn || headlamp.mainObj.activeSelf || headlamp.toggleSoundParams.IsPlaying);

        // The flashlight lights only after Use while its slot is selected. Going back to slot 1
        // turns its spot light off again.
        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 2);
        Assert.False(equipment.flashlight.spotLight.enabled);
        HudTests.Press(RewiredConsts.Action.Use);
        Assert.True(equipment.flashlight.spotLight.enabled && equipment.lightMode);
        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 1);
        Assert.False(equipment.flashlight.spotLight.enabled);
        Session.End();
    }

    [Fact]
    public void TheUseKeyTurnsTheSelectedHcdsLampOnToFullAndTheNextPressOff()
    {
        Session.Start();
        HCD hcd = Player.instance.equipment.hcd;
        Give("add HCD_Cube 1 true");
        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 1);
        HudTests.Press(RewiredConsts.Action.Use);
        // One second after Use the lamp's light has reached intensity 2. The next Use turns both
        // the lamp and its light off.
        Session.Run(1f);
        Assert.True(hcd.isOn && hcd.dynamicLight.enabled);
        Assert.Equal(2f, hcd.dynamicLight.intensity, 2);
        HudTests.Press(RewiredConsts.Action.Use);
        Assert.False(hcd.isOn || hcd.dynamicLight.enabled);
        Session.End();
    }

    [Fact]
    public void TheToolbarKeysEquipTheRailRunnerAndVehicleEachActiveOnlyWhileSelected()
    {
        Session.Start();
        PlayerEquipment equipment = Player.instance.equipment;
        RailRunner runner = equipment.railRunner;
        PersonalVehicle vehicle = equipment.personalVehicle;
        Assert.False(runner.hasInInventory);
        Give("add Rail_Runner 1 true; add Personal_Vehicle 1 true");
        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 1);
        // The rail runner is passive equipment and is active while its slot is selected. Selecting
        // the vehicle activates the vehicle and leaves the runner neither active nor selected.
        Assert.True(runner.hasInInventory && runner.isActive && runner.info.isPassiveEquipment);
        Assert.False(vehicle.isEquipped);

        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 2);
        Assert.True(vehicle.isActive && runner.info.isPassiveEquipment);
        Assert.False(runner.isActive || runner.isSelected);
        Session.End();
    }

    [Fact]
    public void MoleDimensionsGoByNameAndDigDurationFallsWithHardness()
    {
        Session.Start();
        TerrainManipulatorMode mode = Player.instance.GetComponentInChildren<TerrainManipulator>(true).currentMode;
        try
        {
            // Setup zeroes leftover progress and takes the shared aiming transform. Four size
            // options are offered.
            mode._currentProgress = 0.5f;
            mode.Setup();
            Assert.Equal(0f, mode.currentProgress);
            Assert.Same(GameContext.instance.aimingTransform, mode.aimingTransform);
            Assert.Equal(4, mode.GetValidSizeOptions().Count);

            mode.SetCurrentDimensions("4x4x4");
            Assert.Equal(new Vector3Int(4, 4, 4), mode.currentDimensions);
            Assert.Equal("4x4x4", mode.GetCurrentDimensionsByName());
            // Expected per-voxel time is 0.01 × 4 / log₂.₅(250) ≈ 0.04 / 6.03 ≈ 0.00664 s. A 4x4x4
            // block multiplies that by 64 cells, about 0.425 s.
            Assert.Equal(0.01f * 4f / Mathf.Log(250f, 2.5f), mode.perVoxelActionDuration, 5);
            Assert.Equal(mode.perVoxelActionDuration * 64f, mode.currentDigDuration, 5);

            // A name that matches no option leaves the dimensions unchanged.
            mode.SetCurrentDimensions("Huge");
            Assert.Equal(new Vector3Int(4, 4, 4), mode.currentDimensions);

            mode.SetCurrentDimensions(new Vector3Int(2, 2, 2));
            Assert.Equal("2x2x2", mode.GetCurrentDimensionsByName());

            // With zero hardness the per-voxel time is 0.02. With a reduction base of 1 and
            // hardness 250, a request for 4x4x4 is not applied and 2x2x2 remains.
            mode.totalVoxelHardness = 0;
            Assert.Equal(0.02f, mode.perVoxelActionDuration, 5);
            mode.logarithmicReductionBase = 1f;
            mode.totalVoxelHardness = 250;
            mode.SetCurrentDimensions("4x4x4");
            Assert.Equal(new Vector3Int(2, 2, 2), mode.currentDimensions);
        }
        finally
        {
            Session.End();
        }
    }

    [Fact]
    public void AMoleDigSentByThePlayerIsRefusedForASizeItsShapeLacksAndClearsItsCellsOtherwise()
    {
        Session.Start();
        var cells = new[] { new Vector3Int(20, 3, 20), new Vector3Int(21, 3, 20), new Vector3Int(22, 3, 20) };
        VoxelMaterial ore = GameData.voxelTypes[cells[0]];
        int discovered = TerrainManipulator.discoveredMineQuantity;
        try
        {
            // Each case sends a dig over cells x = 20 to 22. A size-3 cube is refused and leaves
            // all three cells. A size-2 cube clears only the centre cell. A size-3 sphere then
            // clears what is left.
            foreach ((MOLEActionInfo.Shape shape, int size, int left) in new[] { (MOLEActionInfo.Shape.Cube, 3, 3), (MOLEActionInfo.Shape.Cube, 2, 2), (MOLEActionInfo.Shape.Sphere, 3, 0) })
            {
                NetworkLibrary.NetworkAction(new MOLEAction { info = new MOLEActionInfo { shape = shape, currentSize = size, centerPt = new Vector3(21.5f, 3.5f, 20.5f), intMin = cells[0], intMax = cells[2] } });
                Assert.Equal(left, System.Array.FindAll(cells, GameData.voxelTypes.ContainsKey).Length);
                Assert.Equal(left == 3, GameData.voxelTypes.ContainsKey(cells[1]));
            }
        }
        finally
        {
            // Restores the voxels and the discovered-mine counter so later tests start from the
            // same world.
            foreach (Vector3Int cell in cells)
                GameData.voxelTypes[cell] = ore;
            TerrainManipulator.discoveredMineQuantity = discovered;
            Session.End();
        }
    }

    /// <summary>
    /// Holds a named Rewired button for one 0.1 s frame, then releases it. The MOLE menus open and
    /// close on such presses.
    /// </summary>
    static void Press(string action)
    {
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton(action, true);
        Engine.Frame(0.1f);
        input.SetButton(action, false);
    }

    [Fact]
    public void TheMoleMenusOpenOnTheirInputActionsOneAtATimeAndTheSizeMenuSetsTheSizeTheStickPointsAt()
    {
        Session.Start();
        TerrainManipulatorMode mode = Player.instance.GetComponentInChildren<TerrainManipulator>(true).currentMode;
        var mole = Object.FindObjectOfType<MoleUI>();
        var size = Object.FindObjectOfType<TerrainManipulatorSizeUI>();
        Assert.False(mole.isVisible);

        // Opening the MOLE menu takes input away from the player context. Opening the size menu
        // hides it and lists the four sizes with nothing selected. Pushing the stick vertically
        // picks 4x4x4, and horizontally picks 2x2x2, highlighting the chosen button.
        Press("MoleMenu");
        Assert.True(mole.isVisible);
        Assert.Equal(1f, mole.canvasGroup.alpha);
        Assert.False(MenuSystem.isPlayerContext);
        Press("MoleSizeMenu");
        Assert.True(size.isVisible);
        Assert.False(mole.isVisible);
        Assert.Equal(new[] { "2x2x2", "4x4x4", "6x6x6", "8x8x8" }, size.radialButtons.ConvertAll(button => button.resourceName.text));
        Assert.Equal(-1, size.selectedIndex);
        foreach ((string stick, string name) in new[] { ("Move Vertical", "4x4x4"), ("Move Horizontal", "2x2x2") })
        {
            Rewired.ReInput.players.GetPlayer(0).SetButton(stick, true);
            Engine.Frame(0.02f);
            Rewired.ReInput.players.GetPlayer(0).SetButton(stick, false);
            Assert.Equal(name, mode.GetCurrentDimensionsByName());
            Assert.True(size.radialButtons[size.selectedIndex].isHighlighted);
        }
        // A second size-menu press closes it and gives input back to the player.
        Press("MoleSizeMenu");
        Assert.False(size.isVisible);
        Assert.True(MenuSystem.isPlayerContext);
        Session.End();
    }

    [Fact]
    public void HoldingUseWithTheMoleAimedAtGroundDigsABlockOfTheChosenSizeThereOnceItsDigDurationPassesAndReleasingStopsIt()
    {
        NetworkedPlayer local = Session.Start();
        TerrainManipulatorMode mode = Player.instance.GetComponentInChildren<TerrainManipulator>(true).currentMode;
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        var row = new List<Vector3Int>();
        for (int x = 20; x <= 27; x++)
            row.Add(new Vector3Int(x, 3, 20));
        VoxelMaterial ore = GameData.voxelTypes[row[0]];
        // Shifts the player so the aiming transform sits at (21.5, 3.5, 15), at the row's height
        // and in line with x = 21.5.
        local.transform.position += new Vector3(21.5f, 3.5f, 15f) - mode.aimingTransform.position;
        try
        {
            // Chooses 4x4x4 through the size menu before equipping the MOLE.
            Press("MoleSizeMenu");
            input.SetButton("Move Vertical", true);
            Engine.Frame(0.02f);
            input.SetButton("Move Vertical", false);
            Press("MoleSizeMenu");
            Give("add MOLE 1 true");
            HudTests.Press(RewiredConsts.Action.ToolbarSlot + 1);
            // Holding Use for half the dig duration and then releasing digs nothing, even after a
            // full duration more. Holding past the duration clears x = 20, 21 and 22 and leaves 23
            // to 27.
            input.SetButton(RewiredConsts.Action.Use, true);
            Session.Run(mode.currentDigDuration / 2f);
            input.SetButton(RewiredConsts.Action.Use, false);
            Session.Run(mode.currentDigDuration);
            Assert.Equal(8, row.FindAll(GameData.voxelTypes.ContainsKey).Count);
            input.SetButton(RewiredConsts.Action.Use, true);
            Session.Run(mode.currentDigDuration + 0.1f);
            input.SetButton(RewiredConsts.Action.Use, false);
            Assert.Equal(new[] { 23, 24, 25, 26, 27 }, row.FindAll(GameData.voxelTypes.ContainsKey).ConvertAll(cell => cell.x));
        }
        finally
        {
            row.ForEach(cell => GameData.voxelTypes[cell] = ore);
            Session.End();
        }
    }

    [Fact]
    public void TheCameraRigFollowsAMovingPlayerBackToDistance24AndThePingListensOnTheMainCameraWhileTheLaserGunIsHeld()
    {
        NetworkedPlayer local = Session.Start();
        CameraRig rig = local.GetComponentInChildren<CameraRig>();
        Assert.Same(Player.instance.transform, rig.followXfm);
        Assert.Same(Player.instance.cam, Camera.main);
        CameraSettingsUpdater settings = Camera.main.GetComponent<CameraSettingsUpdater>();
        Assert.Same(Player.instance.armsCam.gameObject, settings.playerCameraArms);
        // Moves the player 15 units along x over five frames, then lets the rig settle for a
        // second. It ends behind the player on z, 24 units away.
        for (int i = 0; i < 5; i++)
        {
            local.transform.position += new Vector3(3f, 0f, 0f);
            Engine.Frame(0.02f);
        }
        Session.Run(1f);
        Assert.True(rig.transform.position.z < rig.followXfm.position.z);
        Assert.Equal(24f, (rig.transform.position - rig.followXfm.position).magnitude, 3);

        CameraEventHandler events = Camera.main.GetComponent<CameraEventHandler>();
        // The main camera's pre-render event is unset before the laser gun is selected, set while
        // it is selected and unset again after switching slots.
        Assert.Null(events.OnPreRenderEvent);
        Give("add Laser_Gun 1 true");
        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 1);
        Assert.NotNull(events.OnPreRenderEvent);
        HudTests.Press(RewiredConsts.Action.ToolbarSlot + 2);
        Assert.Null(events.OnPreRenderEvent);
        Session.End();
    }

    [Fact]
    public void ARemoteBodyShowsTheToolItsPlayerHolds()
    {
        Session.Start();
        NetworkedPlayer remote = Session.Join("Remote", out _);
        ThirdPersonDisplayAnimator body = remote.display.animator;
        Assert.True(body.gameObject.activeInHierarchy);
        // The scanner field must be the tool component on the scanner child, which is looked up
        // even while inactive.
        Assert.Same(body.GetComponentInChildren<ThirdPersonScanner>(true).GetComponent<ThirdPersonTool>(), body.scanner);
        Assert.False(body.pickaxe.IsActive() || body.pickaxe.gameObject.activeInHierarchy);
        // Sending the pickaxe's id as the remote player's equipment shows the pickaxe after a
        // frame and keeps the laser gun hidden.
        remote.UpdateEquipment(body.pickaxe.equipmentInfo.UniqueId, Vector3.zero, 0);
        Engine.Frame(0.02f);
        Assert.True(body.pickaxe.IsActive() && body.pickaxe.gameObject.activeInHierarchy);
        Assert.False(body.lasergun.IsActive() || body.lasergun.gameObject.activeInHierarchy);
        // A visible mole is active at speed 0.1 but not at 0.05. The local player's own
        // third-person body stays hidden.
        body.mole.isVisible = true;
        body.mole.currentSpeed = 0.05f;
        Assert.False(body.mole.IsActive());
        body.mole.currentSpeed = 0.1f;
        Assert.True(body.mole.IsActive());
        Assert.False(Player.instance.networkedPlayer.display.animator.gameObject.activeSelf);
        Session.End();
    }
}
