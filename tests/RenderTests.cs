/*
 * Tests for the game's GPU-instancing manager and its render and post-processing settings. Each
 * test opens a MachineTests.Game scene in a using block, so the scene is disposed when the test
 * ends. The checks cover how machine prototypes are grouped, how conveyor resources are drawn
 * across alternating frames, and how a group moves between dynamic and static buffers. They also
 * cover where erase mode puts the frustum corners, and how stored player preferences are applied
 * when the scene loads or when a settings event fires.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GPUInstancer;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class RenderTests
{
    /// <summary>
    /// Matches on the fourth colon-separated segment of the hierarchy path; Single throws if no
    /// prototype or more than one matches.
    /// </summary>
    static GPUInstancerPrefabPrototype Prototype(string machine) => ObjectReferences.instance.gpuiPrefabManager.prefabList.Single(p => p.hierarchyPath.Split(':')[3] == machine);

    [Fact]
    public void TheGameSceneGroupsItsMachinePrototypesByBuilderTypeSizeAndRatio()
    {
        using var game = new MachineTests.Game();
        GPUI_Manager gpui = GPUI_Manager.instance;

        Assert.Same(ObjectReferences.instance.gpuiMapPrefabManager, gpui.mapPrefabManager);
        Assert.Single(gpui.groupLookup);
        // The lookup holds one outer entry with three inner arrays, and the third has six slots,
        // the last of which indexes the Nexus prototype.
        Assert.Equal(3, gpui.groupLookup[0].Length);
        Assert.Equal(6, gpui.groupLookup[0][2].Length);
        Assert.Equal(0, gpui.groupLookup[0][0][0]);
        Assert.Same(Prototype("Nexus"), ObjectReferences.instance.gpuiPrefabManager.prefabList[gpui.groupLookup[0][2][5]]);
        Assert.Equal("Assembler", Prototype("Assembler").prefabObject.name);
        Assert.All(gpui.plantLookup, index => Assert.Equal(int.MinValue, index));
    }

    [Fact]
    public void ConveyorResourcesDrawOnAlternateFramesByTheirParityBitAtHalfScaleWithoutTheHighBits()
    {
        GPUI_Manager previous;
        // The first scene is disposed before the second opens, which shows that disposing a game
        // releases its manager's native matrix buffers.
        using (new MachineTests.Game())
            previous = GPUI_Manager.instance;
        using var game = new MachineTests.Game();
        GPUI_Manager gpui = GPUI_Manager.instance;
        Assert.False(previous.convResGpuiList[2].objectMatrices.IsCreated);
        // There is one slot per resource plus one, and slot 0 holds the map marker prototype.
        Assert.Equal(GameData.instance.resources.AllContainedSOs.Count + 1, gpui.convResGpuiList.Length);
        Assert.Same(ObjectReferences.instance.convResMapMarker, gpui.convResGpuiList[0].prototype);
        Assert.Equal("Copper_Ore Conveyor", gpui.convResGpuiList[2].prototype.prefabObject.name);
        Assert.Equal(gpui.mainPrefabManager.prefabList.Distinct().Count(), gpui.mainPrefabManager.prefabList.Count);

        // Stepping one frame when the count is even makes the first update run on an odd frame,
        // which fixes which entries are drawn now and which on the next frame.
        if (Time.frameCount % 2 == 0)
        {
            Engine.Frame(0.02f);
        }
        var visuals = new List<ResVisualData>[gpui.convResGpuiList.Length];
        visuals[2] = new List<ResVisualData>
        {
            new ResVisualData { position = new Vector3(1f, 2f, 3f), rotation = Quaternion.identity, data = 4u },
            new ResVisualData { position = new Vector3(5f, 0f, 0f), rotation = Quaternion.identity, data = (1u << 23) | 4u },
            new ResVisualData { position = new Vector3(9f, 0f, 0f), rotation = Quaternion.identity, data = (1u << 31) | 4u },
        };
        // On this frame the entries without bit 31 are drawn (data 4 and data with bit 23) and the
        // bit-31 entry waits. Data 4 gets scale 2, the bit-23 entry gets scale 4, and its full
        // data value is copied into the variation.
        gpui.UpdateConveyorResourceVisuals(ref visuals);
        var drawn = gpui.convResGpuiList[2];
        Assert.Equal(2, drawn.objectMatrices.Length);
        Assert.Equal(2f, drawn.objectMatrices[0].c0.x, 4);
        Assert.Equal(new Vector3(1f, 2f, 3f), new Vector3(drawn.objectMatrices[0].c3.x, drawn.objectMatrices[0].c3.y, drawn.objectMatrices[0].c3.z));
        Assert.Equal(4f, drawn.objectMatrices[1].c0.x, 4);
        Assert.Equal((float)((1u << 23) | 4u), drawn.objectVariations[1].x);

        // On the next frame only the bit-31 entry is drawn, at x 9 with scale 4. Slot 1 had no
        // list, so it draws nothing.
        Engine.Frame(0.02f);
        gpui.UpdateConveyorResourceVisuals(ref visuals);
        Assert.Equal(1, drawn.objectMatrices.Length);
        Assert.Equal(9f, drawn.objectMatrices[0].c3.x);
        Assert.Equal(4f, drawn.objectMatrices[0].c0.x, 4);
        Assert.Equal(0, gpui.convResGpuiList[1].objectMatrices.Length);
    }

    [Fact]
    public void GroupForAPrototypeMovesBetweenDynamicAndStaticAndRefusesBadRequests()
    {
        using var game = new MachineTests.Game();
        GPUI_Manager gpui = GPUI_Manager.instance;
        GPUInstancerPrefabPrototype assembler = Prototype("Assembler");
        GPUInstancerPrefabPrototype thresher = Prototype("BlastSmelter");
        // Entries 19 and 20 have no prefab, so their mesh data slots stay null while the list
        // still holds all 22 entries.
        var settings = new GpuiPrefabSettings[22];
        for (int i = 0; i < settings.Length; i++)
        {
            settings[i] = new GpuiPrefabSettings { prefab = i == 19 || i == 20 ? null : assembler.prefabObject.GetComponent<GPUInstancerPrefab>() };
        }
        gpui.InitMeshListForRes(0, settings, GPUI_Manager.ClearBufferType.DynamicMachineMesh);
        Assert.Equal(22, gpui.allMeshDatas.Count);
        Assert.Null(gpui.allMeshDatas[19]);

        Assert.Equal(0, gpui.GetGroupIdForPrototype(assembler, GPUI_Manager.ClearBufferType.DynamicMachineMesh));
        // Asking for the static type moves the assembler's existing entry 0 to the static machine
        // buffer.
        gpui.GetGroupIdForPrototype(assembler, GPUI_Manager.ClearBufferType.StaticMachineMesh);
        Assert.Equal(GPUI_Manager.ClearBufferType.StaticMachineMesh, gpui.allMeshDatas[0].updateType);

        gpui.GetGroupIdForPrototype(thresher, GPUI_Manager.ClearBufferType.StaticMapMarker);
        Assert.Equal(GPUI_Manager.ClearBufferType.StaticMapMarker, gpui.allMeshDatas[1].updateType);
        // The dynamic map-marker request for the same prototype lands in entry 9 but returns group
        // id 1, the same group as the static marker in entry 1.
        int dynamicId = gpui.GetGroupIdForPrototype(thresher, GPUI_Manager.ClearBufferType.DynamicMapMarker);
        Assert.Equal(GPUI_Manager.ClearBufferType.DynamicMapMarker, gpui.allMeshDatas[9].updateType);
        Assert.Equal(gpui.allMeshDatas[9].groupId, dynamicId);
        Assert.Equal(1, dynamicId);

        // An unsupported buffer type, a null prototype, or a path naming no known machine each
        // give -1.
        Assert.Equal(-1, gpui.GetGroupIdForPrototype(assembler, GPUI_Manager.ClearBufferType.BuilderGrid));
        Assert.Equal(-1, gpui.GetGroupIdForPrototype(null, GPUI_Manager.ClearBufferType.DynamicMachineMesh));
        var unknown = new GPUInstancerPrefabPrototype { hierarchyPath = "Machine:IBogus:Small:Odd:Body:0" };
        Assert.Equal(-1, gpui.GetGroupIdForPrototype(unknown, GPUI_Manager.ClearBufferType.DynamicMachineMesh));
        gpui.Dispose();
        Assert.Null(gpui.allMeshDatas);
    }

    [Fact]
    public void EraseModeSetsEachFrustumCornerToItsTerrainHitOrTheFarPlane()
    {
        using var game = new MachineTests.Game();
        EraseModePostProcess eraseMode = Object.FindObjectsOfType<EraseModePostProcess>(true).Single();
        var camera = eraseMode.GetComponent<Camera>();
        // A 90-degree view with a far plane of 2 means the upper corner rays hit the wall, which
        // spans z 0.5 to 1.5 and y 0 to 10, while the lower rays pass beneath it to the far plane.
        camera.fieldOfView = 90f;
        camera.farClipPlane = 2f;
        var wall = TerrainProxy.instance.gameObject.AddComponent<BoxCollider>();
        wall.center = new Vector3(0f, 5f, 1f);
        wall.size = new Vector3(20f, 10f, 1f);

        // OnRenderImage is private, so it is invoked by reflection with null source and
        // destination to fill the material's parameters.
        typeof(EraseModePostProcess).GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(eraseMode, new object[] { null, null });

        var material = (Material)typeof(EraseModePostProcess).GetField("eraseModeEffect", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(eraseMode);
        Matrix4x4 corners = material.GetMatrix("_FrustumCornersWS");
        Vector4 origin = material.GetVector("_CameraWS");
        // The camera must sit within one fixed time step of the world origin.
        Assert.True(((Vector3)origin).magnitude <= Time.fixedDeltaTime + 1e-4f);
        for (int row = 0; row < 2; row++)
        {
            // The upper rows stop on the wall's near face at world z 0.5, above the camera and
            // closer than the far plane.
            Assert.Equal(0.5f, corners[row, 2] + origin.z, 3);
            Assert.True(corners[row, 1] > 0f);
            Assert.True(new Vector3(corners[row, 0], corners[row, 1], corners[row, 2]).magnitude < 2f);
        }
        for (int row = 2; row < 4; row++)
        {
            // The lower rows point downward, miss the wall, and keep their full far-plane length
            // of 2.
            Assert.Equal(2f, new Vector3(corners[row, 0], corners[row, 1], corners[row, 2]).magnitude, 4);
            Assert.True(corners[row, 1] < 0f);
        }
        Assert.Equal(0f, corners[0, 3]);
        Assert.IsType<EraseModePostProcessPPSSettings>(Object.FindObjectOfType<PostProcessVolume>().profile.settings[2]);
    }

    [Fact]
    public void BloomAndAmbientOcclusionFollowTheStoredSettings()
    {
        // The preferences are written before the game starts, so the scene applies them at load:
        // bloom on and ambient occlusion off.
        PlayerPrefsUtils.TrySetInt("Bloom", 1);
        PlayerPrefsUtils.TrySetInt("AmbientOcclusion", 0);
        using var game = new MachineTests.Game();
        var settings = Object.FindObjectOfType<PostProcessingSettings>();
        settings.postProcessingVolume.profile.TryGetSettings(out Bloom bloom);
        settings.postProcessingVolume.profile.TryGetSettings(out AmbientOcclusion occlusion);
        Assert.True(bloom.active);
        Assert.False(occlusion.active);

        // Changing the stored value does nothing by itself; OnBloomChanged re-reads it.
        PlayerPrefsUtils.TrySetInt("Bloom", 0);
        settings.OnBloomChanged();
        Assert.False(bloom.active);
    }

    [Fact]
    public void LodDitheringFollowsTheStoredSettingOnRefreshUntilTheSceneCloses()
    {
        PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.VTBG_LODDITHERING, 1);
        GPUInstancerPrefabManager manager;
        using (var game = new MachineTests.Game())
        {
            manager = Object.FindObjectOfType<GPUISettingsUpdater>().manager;
            Assert.Equal(TransitionType.FadeTransition, manager.transitionType);

            PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.VTBG_LODDITHERING, 0);
            EventSystem.current.NotifyListeners(EVENT.RefreshSettings, null);
            Assert.Equal(TransitionType.DoNotTransition, manager.transitionType);
        }
        // After the scene is disposed, a refresh event no longer changes the manager, which stays
        // at DoNotTransition.
        PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.VTBG_LODDITHERING, 1);
        EventSystem.current.NotifyListeners(EVENT.RefreshSettings, null);
        Assert.Equal(TransitionType.DoNotTransition, manager.transitionType);
    }

    [Fact]
    public void TerrainTextureQualitySwapsTheChunkMaterialForItsPair()
    {
        using var game = new MachineTests.Game();
        VoxelandSettingsUpdater updater = Object.FindObjectOfType<VoxelandSettingsUpdater>();
        Material high = updater.voxeland.settings.VOXELAND_CHUNK_MATERIAL;
        Material low = updater.materialQualitySettings.materialLookup[0].lowQualityMaterial;
        Assert.Same(updater.voxeland, Object.FindObjectOfType<World>().currentTerrain);

        // The quality is read from the preference keyed by the option's name when the change event
        // fires. Low swaps in the paired material from lookup entry 0, and High restores the
        // original.
        PlayerPrefsUtils.TrySetInt(SettingsOptions.TerrainTextureQuality.ToString(), (int)TerrainTextureQualityOptions.Low);
        EventSystem.current.NotifyListeners(EVENT.TerrainTextureQualityChanged, null);
        Assert.Same(low, updater.voxeland.settings.VOXELAND_CHUNK_MATERIAL);

        PlayerPrefsUtils.TrySetInt(SettingsOptions.TerrainTextureQuality.ToString(), (int)TerrainTextureQualityOptions.High);
        EventSystem.current.NotifyListeners(EVENT.TerrainTextureQualityChanged, null);
        Assert.Same(high, updater.voxeland.settings.VOXELAND_CHUNK_MATERIAL);
        // A material with no entry in the lookup has no quality pair, so null comes back.
        Assert.Null(updater.materialQualitySettings.GetQualityMaterial(new Material { name = "Rock" }, true));
    }
}
