using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GPUInstancer;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class RenderTests
{
    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static GPUInstancerPrefabPrototype Prototype(string machine) => ObjectReferences.instance.gpuiPrefabManager.prefabList.Single(p => p.hierarchyPath.Split(':')[3] == machine);

    [Fact]
    public void TheGameSceneGroupsItsMachinePrototypesByBuilderTypeSizeAndRatio()
    {
        using var game = new MachineTests.Game();
        GPUI_Manager gpui = GPUI_Manager.instance;

        Assert.Same(ObjectReferences.instance.gpuiMapPrefabManager, gpui.mapPrefabManager);
        Assert.Single(gpui.groupLookup);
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
        using var game = new MachineTests.Game();
        GPUI_Manager gpui = GPUI_Manager.instance;
        Assert.Equal(GameData.instance.resources.AllContainedSOs.Count + 1, gpui.convResGpuiList.Length);
        Assert.Same(ObjectReferences.instance.convResMapMarker, gpui.convResGpuiList[0].prototype);
        Assert.Equal("Copper_Ore Conveyor", gpui.convResGpuiList[2].prototype.prefabObject.name);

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
        gpui.UpdateConveyorResourceVisuals(ref visuals);
        var drawn = gpui.convResGpuiList[2];
        Assert.Equal(2, drawn.objectMatrices.Length);
        Assert.Equal(2f, drawn.objectMatrices[0].c0.x, 4);
        Assert.Equal(new Vector3(1f, 2f, 3f), new Vector3(drawn.objectMatrices[0].c3.x, drawn.objectMatrices[0].c3.y, drawn.objectMatrices[0].c3.z));
        Assert.Equal(4f, drawn.objectMatrices[1].c0.x, 4);
        Assert.Equal((float)((1u << 23) | 4u), drawn.objectVariations[1].x);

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
        var settings = new GpuiPrefabSettings[22];
        for (int i = 0; i < settings.Length; i++)
        {
            settings[i] = new GpuiPrefabSettings { prefab = assembler.prefabObject.GetComponent<GPUInstancerPrefab>() };
        }
        gpui.InitMeshListForRes(0, settings, GPUI_Manager.ClearBufferType.DynamicMachineMesh);

        Assert.Equal(0, gpui.GetGroupIdForPrototype(assembler, GPUI_Manager.ClearBufferType.DynamicMachineMesh));
        gpui.GetGroupIdForPrototype(assembler, GPUI_Manager.ClearBufferType.StaticMachineMesh);
        Assert.Equal(GPUI_Manager.ClearBufferType.StaticMachineMesh, gpui.allMeshDatas[0].updateType);

        gpui.GetGroupIdForPrototype(thresher, GPUI_Manager.ClearBufferType.StaticMapMarker);
        Assert.Equal(GPUI_Manager.ClearBufferType.StaticMapMarker, gpui.allMeshDatas[1].updateType);
        int dynamicId = gpui.GetGroupIdForPrototype(thresher, GPUI_Manager.ClearBufferType.DynamicMapMarker);
        Assert.Equal(GPUI_Manager.ClearBufferType.DynamicMapMarker, gpui.allMeshDatas[9].updateType);
        Assert.Equal(gpui.allMeshDatas[9].groupId, dynamicId);
        Assert.Equal(1, dynamicId);

        Assert.Equal(-1, gpui.GetGroupIdForPrototype(assembler, GPUI_Manager.ClearBufferType.BuilderGrid));
        Assert.Equal(-1, gpui.GetGroupIdForPrototype(null, GPUI_Manager.ClearBufferType.DynamicMachineMesh));
        var unknown = new GPUInstancerPrefabPrototype { hierarchyPath = "Machine:IBogus:Small:Odd:Body:0" };
        Assert.Equal(-1, gpui.GetGroupIdForPrototype(unknown, GPUI_Manager.ClearBufferType.DynamicMachineMesh));
    }

    [Fact]
    public void EraseModeSetsEachFrustumCornerToItsTerrainHitOrTheFarPlane()
    {
        using var game = new MachineTests.Game();
        EraseModePostProcess eraseMode = Object.FindObjectsOfType<EraseModePostProcess>(true).Single();
        var camera = eraseMode.GetComponent<Camera>();
        camera.fieldOfView = 90f;
        camera.farClipPlane = 2f;
        var wall = TerrainProxy.instance.gameObject.AddComponent<BoxCollider>();
        wall.center = new Vector3(0f, 5f, -1.5f);
        wall.size = new Vector3(20f, 10f, 1f);

        typeof(EraseModePostProcess).GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(eraseMode, new object[] { null, null });

        var material = (Material)typeof(EraseModePostProcess).GetField("eraseModeEffect", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(eraseMode);
        Matrix4x4 corners = material.GetMatrix("_FrustumCornersWS");
        Vector4 origin = material.GetVector("_CameraWS");
        Assert.True(((Vector3)origin).magnitude <= Time.fixedDeltaTime + 1e-4f);
        for (int row = 0; row < 2; row++)
        {
            Assert.Equal(-1f, corners[row, 2] + origin.z, 3);
            Assert.True(corners[row, 1] > 0f);
            Assert.True(new Vector3(corners[row, 0], corners[row, 1], corners[row, 2]).magnitude < 2f);
        }
        for (int row = 2; row < 4; row++)
        {
            Assert.Equal(2f, new Vector3(corners[row, 0], corners[row, 1], corners[row, 2]).magnitude, 4);
            Assert.True(corners[row, 1] < 0f);
        }
        Assert.Equal(0f, corners[0, 3]);
        Assert.IsType<EraseModePostProcessPPSSettings>(Object.FindObjectOfType<PostProcessVolume>().profile.settings[2]);
    }

    [Fact]
    public void BloomAndAmbientOcclusionFollowTheStoredSettings()
    {
        PlayerPrefsUtils.TrySetInt("Bloom", 1);
        PlayerPrefsUtils.TrySetInt("AmbientOcclusion", 0);
        using var game = new MachineTests.Game();
        var settings = Object.FindObjectOfType<PostProcessingSettings>();
        settings.postProcessingVolume.profile.TryGetSettings(out Bloom bloom);
        settings.postProcessingVolume.profile.TryGetSettings(out AmbientOcclusion occlusion);
        Assert.True(bloom.active);
        Assert.False(occlusion.active);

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
        PlayerPrefsUtils.TrySetInt(PlayerPrefsKeys.VTBG_LODDITHERING, 1);
        EventSystem.current.NotifyListeners(EVENT.RefreshSettings, null);
        Assert.Equal(TransitionType.DoNotTransition, manager.transitionType);
    }

    [Fact]
    public void TerrainTextureQualitySwapsTheChunkMaterialForItsPairAndRebakes()
    {
        using var game = new MachineTests.Game();
        VoxelandSettingsUpdater updater = Object.FindObjectOfType<VoxelandSettingsUpdater>();
        Material high = updater.voxeland.settings.VOXELAND_CHUNK_MATERIAL;
        Material low = updater.materialQualitySettings.materialLookup[0].lowQualityMaterial;
        Assert.Same(updater.voxeland, Object.FindObjectOfType<World>().currentTerrain);

        PlayerPrefsUtils.TrySetInt(SettingsOptions.TerrainTextureQuality.ToString(), (int)TerrainTextureQualityOptions.Low);
        EventSystem.current.NotifyListeners(EVENT.TerrainTextureQualityChanged, null);
        Assert.Same(low, updater.voxeland.settings.VOXELAND_CHUNK_MATERIAL);
        Assert.Equal(2, updater.voxeland.mapRebakes);

        PlayerPrefsUtils.TrySetInt(SettingsOptions.TerrainTextureQuality.ToString(), (int)TerrainTextureQualityOptions.High);
        EventSystem.current.NotifyListeners(EVENT.TerrainTextureQualityChanged, null);
        Assert.Same(high, updater.voxeland.settings.VOXELAND_CHUNK_MATERIAL);
        Assert.Null(updater.materialQualitySettings.GetQualityMaterial(new Material { name = "Rock" }, true));
    }

    [Fact]
    public void OverlayIntensityRampsUpAlongTheCurveToOneAndBackToZero()
    {
        var overlay = new GameObject("Overlay Mode").AddComponent<OverlayModeManager>();
        SetField(overlay, "overlayModeActivationDuration", 0.125f);
        SetField(overlay, "overlayModeDeactivationDuration", 0.125f);
        SetField(overlay, "overlayModeActivationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));

        var seen = new List<float>();
        overlay.StartCoroutine(overlay.Activate());
        for (int i = 0; i < 5; i++)
        {
            seen.Add(overlay.overlayModeIntensity);
            Engine.Frame(0.03125f);
        }
        overlay.StartCoroutine(overlay.Deactivate());
        for (int i = 0; i < 5; i++)
        {
            seen.Add(overlay.overlayModeIntensity);
            Engine.Frame(0.03125f);
        }
        seen.Add(overlay.overlayModeIntensity);
        Assert.Equal(new[] { 0f, 0.15625f, 0.5f, 0.84375f, 1f, 1f, 0.84375f, 0.5f, 0.15625f, 0f, 0f }, seen);
        Object.DestroyImmediate(overlay.gameObject);
    }

    [Fact]
    public void LaserFlashFadesFromTheFirstLightsBaseAndThePingLightsScaleWithDistance()
    {
        var manager = new GameObject("Laser Lights").AddComponent<LaserLightManager>();
        var lights = new Light[2];
        var fastGI = new UL_FastGI[2];
        for (int i = 0; i < 2; i++)
        {
            lights[i] = new GameObject("Light " + i).AddComponent<Light>();
            lights[i].transform.SetParent(manager.transform, false);
            fastGI[i] = lights[i].gameObject.AddComponent<UL_FastGI>();
        }
        lights[0].intensity = 8f;
        lights[0].range = 20f;
        manager.lights = lights;
        manager.fastGILights = fastGI;
        manager.lightTransforms = new[] { lights[0].transform, lights[1].transform };
        var intensityCurve = new AnimationCurve(new Keyframe(0f, 1f, -1f, -1f), new Keyframe(1f, 0f, -1f, -1f));
        var rangeCurve = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 0.5f));

        manager.SetupForLaserGun(Color.red, rangeCurve, intensityCurve, 0.125f, Vector3.zero, Vector3.forward);
        Assert.Equal(Color.red, lights[1].color);
        Assert.Equal(Vector3.forward, manager.lightTransforms[1].position);
        Engine.Frame(0.03125f);
        Assert.Equal(6f, lights[1].intensity, 4);
        Assert.Equal(10f, lights[1].range, 4);
        Assert.True(lights[1].enabled);
        Assert.Equal(0, fastGI[1].obstructionLayerMask);
        for (int i = 0; i < 3; i++)
        {
            Engine.Frame(0.03125f);
        }
        Assert.False(lights[0].enabled);
        Assert.Equal(8f, manager.baseIntensity);

        fastGI[0].obstructionLayerMask = -1;
        manager.SetupForPingTool(170f, Color.green, Vector3.zero, new Vector3(0f, 0f, 100f));
        Assert.Equal(10.8f, lights[0].intensity, 4);
        Assert.Equal(139f, lights[0].range, 3);
        Assert.Equal(~((1 << Layers.onBelt) | (1 << Layers.terrain)), fastGI[0].obstructionLayerMask);
        Assert.Equal(3f, manager.lightTransforms[0].position.z, 4);
        Assert.Equal(97f, manager.lightTransforms[1].position.z, 4);
        Assert.True((manager.lightTransforms[1].up - Vector3.forward).magnitude < 1e-4f);
        manager.SetupForPingTool(1000f, Color.green, Vector3.zero, Vector3.up);
        Assert.Equal(520f, lights[1].range, 3);
        manager.HideForPingTool();
        Assert.False(lights[1].enabled);
        Object.DestroyImmediate(manager.gameObject);
    }

    [Fact]
    public void VariantAvailabilityIsLookedUpByBuildingAndVariantName()
    {
        var variants = new VariantsStateData { _variants = new List<VariantsStateData.Entry>() };
        var assembler = new AssemblerDefinition();
        assembler.name = "Assembler";
        var beacon = new BeaconDefinition();
        variants._variants.Add(new VariantsStateData.Entry { BuilderInfo = assembler, VariantName = "Default", IsAvailable = true });
        variants._variants.Add(new VariantsStateData.Entry { BuilderInfo = assembler, VariantName = "Gold", IsAvailable = false });
        variants._variants.Add(new VariantsStateData.Entry { BuilderInfo = beacon, VariantName = "Default", IsAvailable = false });

        Assert.True(variants.TryGetIsVariantAvailableInGame(assembler, "Default", out bool available));
        Assert.True(available);
        Assert.True(variants.TryGetIsVariantAvailableInGame(assembler, "Gold", out available));
        Assert.False(available);
        Assert.True(variants.TryGetIsVariantAvailableInGame(beacon, "Default", out available));
        Assert.False(available);
        Assert.False(variants.TryGetIsVariantAvailableInGame(beacon, "Gold", out _));

        variants.OnValidate();
        Assert.StartsWith("1-Assembler", variants._variants[1]._name);
        Assert.EndsWith("-Gold-NO", variants._variants[1]._name);
        Assert.EndsWith("-Default-AVAILABLE", variants._variants[0]._name);
        variants.GetEntriesCopy().Clear();
        Assert.Equal(3, variants._variants.Count);
    }

    [Fact]
    public void BuildModesMapToTheirIndexAndKindAndCombinedFlagsCountAsNone()
    {
        var modes = new[]
        {
            BuilderInfo.BuildMode.None, BuilderInfo.BuildMode.Default, BuilderInfo.BuildMode.HorizontalPlane, BuilderInfo.BuildMode.HorizontalLine,
            BuilderInfo.BuildMode.VerticalPlane, BuilderInfo.BuildMode.VerticalLine, BuilderInfo.BuildMode.DiagonalPlane, BuilderInfo.BuildMode.DiagonalLine,
            BuilderInfo.BuildMode.HorizontalLineForcedX, BuilderInfo.BuildMode.HorizontalLineForcedZ,
            BuilderInfo.BuildMode.HorizontalPlane | BuilderInfo.BuildMode.VerticalPlane,
        };
        string Row(System.Func<BuilderInfo.BuildMode, object> f) => string.Join(",", System.Array.ConvertAll(modes, m => f(m).ToString()[0]));

        Assert.Equal("0,0,1,2,3,4,2,2,2,2,0", Row(m => m.ToIndex()));
        Assert.Equal("F,F,T,T,T,T,T,T,T,T,F", Row(m => m.CanBeMultiPlaced()));
        Assert.Equal("F,F,T,T,F,F,F,F,T,T,F", Row(m => m.IsHorizontal()));
        Assert.Equal("F,F,F,F,T,T,F,F,F,F,F", Row(m => m.IsVertical()));
        Assert.Equal("F,F,F,F,F,F,T,T,F,F,F", Row(m => m.IsDiagonal()));
        Assert.Equal("F,F,F,T,F,T,F,T,T,T,F", Row(m => m.IsLine()));
    }

    [Fact]
    public void BakedAddressableLoadListsKeepTheirGroupsAndReferenceTypesThroughTheAssetJson()
    {
        var baked = new AddressableGroupRuntimeData();
        baked.bakedReferences = new AddressableGroupRuntimeData.BakedLoadData[(int)AddressableIndex.COUNT];
        for (int i = 0; i < baked.bakedReferences.Length; i++)
        {
            baked.bakedReferences[i] = new AddressableGroupRuntimeData.BakedLoadData { references = new UnityEngine.AddressableAssets.AssetReference[0], types = new AssetReferenceType[0] };
        }
        baked.bakedReferences[(int)AddressableIndex.BiomeDesert] = new AddressableGroupRuntimeData.BakedLoadData
        {
            references = new[] { new UnityEngine.AddressableAssets.AssetReference(), new UnityEngine.AddressableAssets.AssetReference() },
            types = new[] { AssetReferenceType.CompressedVoxelData, AssetReferenceType.BiomeDefinition },
        };

        string json = JsonUtility.ToJson(baked);
        Assert.Contains("\"types\":[1,2]", json);
        var loaded = JsonUtility.FromJson<AddressableGroupRuntimeData>(json);
        Assert.Equal(8, loaded.bakedReferences.Length);
        AddressableGroupRuntimeData.BakedLoadData desert = loaded.bakedReferences[(int)AddressableIndex.BiomeDesert];
        Assert.Equal(desert.references.Length, desert.types.Length);
        Assert.Equal(AssetReferenceType.BiomeDefinition, desert.types[1]);
        Assert.Empty(loaded.bakedReferences[(int)AddressableIndex.CoreGameplay].types);
    }
}
