/*
 * Abstract base for buildable resource definitions: per-type configuration for size, inventory,
 * overlays, audio, snapping, build timing, replacement groups and power, plus runtime-only fields
 * marked NonSerialized. Lookups that take a variation index read an optional per-variation list
 * and fall back to the base field when the index has no override. Building, rotating, variant
 * changes and hologram generation are left abstract for each concrete builder. Interacting with a
 * placed buildable either queues a reactivation of a procedural machine, when inside a procedural
 * editor, or opens the build menu with this buildable selected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

public abstract partial class BuilderInfo : ResourceInfo
{
	/// <summary>
	/// Power data copied to the runtime side, separate from the serialized isPowered and
	/// kWPowerConsumption fields further down.
	/// </summary>
	public struct RuntimePowerSettings
	{
		public bool isPowered;

		public int kWPowerConsumption;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetPowerConsumption()
		{
			// Consumption is reported as a negative draw. For example, 50 kW powered gives -50,
			// and anything unpowered gives 0 whatever kWPowerConsumption holds.
			return isPowered ? (-kWPowerConsumption) : 0;
		}
	}

	/// <summary>
	/// Each mode is its own bit, so a field of this type can hold several allowed modes at once.
	/// The BuildModeExtensions methods compare against single values only.
	/// </summary>
	[FlagsAttribute]
	public enum BuildMode
	{
		None = 0,
		Default = 1,
		HorizontalPlane = 2,
		HorizontalLine = 4,
		VerticalPlane = 8,
		VerticalLine = 0x10,
		DiagonalPlane = 0x20,
		DiagonalLine = 0x40,
		HorizontalLineForcedX = 0x80,
		HorizontalLineForcedZ = 0x100
	}

	public enum BuilderType
	{
		ConveyorBuilder,
		DrillBuilder,
		FloorBuilder,
		MachineInstanceDefaultBuilder,
		MassTransitBuilder,
		ResearchCoreBuilder,
		StairsBuilder,
		WaterWheelBuilder,
		HighVoltageCableBuilder,
		PowerGeneratorBuilder,
		ExplosiveBuilder,
		StructureBuilder,
		MultiPlaceBuilder
	}

	/// <summary>
	/// Bit flags, so one value can describe several snap categories. CeilingDeco is listed out of
	/// numeric order but still uses its own distinct bit.
	/// </summary>
	[FlagsAttribute]
	public enum SnapObjectType
	{
		None = 0,
		Floor = 1,
		Wall = 2,
		Pillar = 4,
		Beam = 8,
		Rail = 0x10,
		Stairs = 0x20,
		Ramp = 0x40,
		AngledSupportUp = 0x80,
		AngleSupportDown = 0x100,
		Catwalk = 0x200,
		Arch = 0x400,
		Gate = 0x800,
		WallDeco = 0x1000,
		FloorDeco = 0x2000,
		Ceiling = 0x4000,
		CeilingDeco = 0x400000,
		WallCapHorizontalTop = 0x8000,
		WallCapHorizontalBot = 0x10000,
		WallCapVertical = 0x20000,
		WallCapCornerTop = 0x40000,
		WallCapCornerBot = 0x80000,
		WallCutawayTop = 0x100000,
		WallCutawayBot = 0x200000
	}

	[Serializable]
	public struct VariationData
	{
		public string name;

		public Sprite icon;

		public bool requireScan;

		[Tooltip("Redacted variants and their assets should not be included in the game AT ALL.\nSet during baking process.")]
		public bool isRedacted;

		public Unlock requiredUnlock;
	}

	[NonSerialized]
	public int indexAmongMyType;

	[NonSerialized]
	public bool updatedMaterialProps;

	[NonSerialized]
	public RuntimePowerSettings runtimePowerSettings;

	public BakedMachineData bakedData;

	[ReadOnly]
	[NonSerialized]
	public int buildableUID;

	[Header("Overlay Settings")]
	public bool useOverlayMode;

	public bool useOverlayIcon;

	public float overlayBillboardScale;

	public float overlayBillboardHeight;

	[Header("Light Settings")]
	public float minLightDistance;

	public float maxLightDistance;

	[Header("Audio")]
	public float audioRange;

	public MachineFMODSource[] audioSources;

	public List<bool> isOneShot;

	[Header("Variations")]
	public bool hasVariations;

	public VariationData[] variationData;

	[NonSerialized]
	public bool[] colliderVariationFlags;

	public bool[][] lightVariationMask;

	[Header("Size Settings")]
	public Vector3Int dimensions;

	public ProceduralObject.MachineSizeCategory sizeCategory;

	public ModifyOperationData[] voxelFootprintData;

	public VariationIndex[] voxelFootprintVariationIndices;

	[Header("Inventory")]
	public List<Vector2Int> inventorySizes;

	public List<PortInfo> ports;

	public Vector2Int invSizeOutput;

	public Vector2Int invSizeInput;

	public Vector2Int invSizeFuel;

	public Vector2Int invSizeMisc;
	[Header("Visual References")]
	public MachineBasedLogisticsObject rawBuilderPrefab;

	public HologramPreviewData hologramData;

	public PooledBuildEffectData buildEffectData;

	[Header("Build Settings")]
	public BuilderType builderType;

	public BuildMode buildModes;

	public int maxNumOverlappingVoxels;

	public bool sinkInTerrain;

	public int maxMultiplaceRange;

	public ReplaceGroup replaceGroup;

	[Header("Snap Settings")]
	public FaceSnapDataProfile faceSnapDataProfile;

	public List<FaceSnapDataProfile> faceSnapVariations;

	public bool alignToTerrain;

	[SerializeField]
	public Vector3 offsetFromBottomCenter;

	public int snapRotationCheckOffset;

	[Tooltip("Only applies to machine snapping, is ignored for face snapping.")]
	public bool snapToBottomWhenNoGroundBelow;

	public float buildDuration;

	public SnapObjectType objectType;

	public List<SnapObjectType> objectTypeVariations;

	public float buildDurationLog;

	public bool useCustomSnapBox;

	public Vector3[] customSnapBoxData;

	public SnapBoxEdge rampRemovedEdge;

	public List<SnapBoxEdge> rampRemovedEdgeVariations;

	[Header("Misc")]
	public bool canBeInfected;

	public int numInfectionsToSpawn;

	[Header("Power")]
	public bool isPowered;

	public int kWPowerConsumption;

	public int machineTier;

	public int gridClearance;

	[SerializeField]
	public float _amountPerUnitPrice;

	[Space(10f)]
	public Texture2D[] crossSectionAtlas;

	/// <summary>
	/// Counts the entries in variationData, so the array must be assigned before this is read.
	/// </summary>
	public int numVariations
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return variationData.Length;
		}
	}

	public abstract MachineTypeEnum GetInstanceType();

	/// <summary>
	/// Checks run in order: the game-mode rule can veto first. Then the variant is free if it needs
	/// no scan or the personal inventory is disabled. Otherwise it needs at least one owned copy of
	/// its unlock, or the tutorial to be on. The index is used directly, so it must lie within
	/// variationData.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsVariantAvailable(int index)
	{
		if (!IsVariantAllowedByGameMode(index))
		{
			return false;
		}
		if (!variationData[index].requireScan || MMO.IsPersonalInventoryDisabled)
		{
			return true;
		}
		return UnlockablesManager.ownedUnlocksMirror.GetOwnedItemDataCount(variationData[index].requiredUnlock.UniqueId) > 0 || MPTutorialManager.IsOn;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Sprite GetIcon(int variationIndex)
	{
		// A variation without its own sprite reference shows the buildable's base icon.
		return variationData[variationIndex].icon ?? icon;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public string GetDisplayName(int variationIndex)
	{
		// A null or empty variation name falls back to the parameterless display name.
		if (!String.IsNullOrEmpty(variationData[variationIndex].name))
		{
			return variationData[variationIndex].name;
		}
		return GetDisplayName();
	}

	public abstract void RotateBy(GenericMachineInstanceRef instanceRef, int amount);

	public abstract bool CanChangeVariant(GenericMachineInstanceRef instanceRef);

	public abstract void ChangeVariant(GenericMachineInstanceRef instanceRef, int variationIndex);

	public abstract GenericMachineInstanceRef BuildGenericHelper(int rotation, Vector3Int gridMinInt, uint machineId, bool forceBuild = false, bool ignoreVoxels = false, int variationIndex = -1);

	public abstract IMachineList GetMachineList();

	public abstract void InitGridInfo(ref GridInfo gridInfo, int variationIndex = -1, bool initMatrices = true);

	public abstract StreamedHologramData GenerateUnbuiltHologramData();

	public abstract GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData);

	public abstract GenericMachineInstanceRef BuildReplace(GenericMachineInstanceRef machineToReplace, BuilderInfo replacementBuilderInfo, uint replacementMachineId, int replacementVariationIndex);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool ShouldTieIdleAudioWithIsOnState()
	{
		return true;
	}

	public MachineBasedLogisticsObject builderPrefab
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return rawBuilderPrefab;
		}
	}

	public bool uses180Rotations
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// A snapRotationCheckOffset of exactly -2 is what marks a buildable as rotating in
			// 180-degree steps. No other value turns this on.
			return snapRotationCheckOffset == -2;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public FaceSnapDataProfile GetFaceSnapDataProfile(int varIndex)
	{
		FaceSnapDataProfile faceSnapDataProfile = this.faceSnapDataProfile;
		// Index 0 always uses the base profile. An override is used only when varIndex is between
		// 1 and variationData.Length-1 and the list has that index. For example, varIndex 2 with
		// only two entries in faceSnapVariations returns the base profile.
		if (varIndex > 0 && varIndex < variationData.Length && faceSnapVariations.HasIndex(varIndex))
		{
			faceSnapDataProfile = faceSnapVariations[varIndex];
		}
		return faceSnapDataProfile;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3 GetRotatedOffsetFromBottomCenter(ref GridInfo curGridInfo)
	{
		// Applies the grid's current rotation to the stored offset, so the offset follows the
		// piece as it turns.
		return curGridInfo.rotation * offsetFromBottomCenter;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SnapObjectType GetObjectType(int varIndex)
	{
		SnapObjectType snapObjectType = objectType;
		// Same fallback rule as the face-snap lookup: variation 0 and any index without an
		// override return the base objectType.
		if (varIndex > 0 && varIndex < variationData.Length && objectTypeVariations.HasIndex(varIndex))
		{
			snapObjectType = objectTypeVariations[varIndex];
		}
		return snapObjectType;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SnapBoxEdge GetRampRemovedEdge(int varIndex)
	{
		SnapBoxEdge result = rampRemovedEdge;
		// Same fallback rule again, applied to the ramp edge removed from the snap box.
		if (varIndex > 0 && varIndex < variationData.Length && rampRemovedEdgeVariations.HasIndex(varIndex))
		{
			result = rampRemovedEdgeVariations[varIndex];
		}
		return result;
	}

	public float amountPerUnitPrice
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			try
			{
				// The divisor is normally the first material's amount. When the first material is
				// the ChurroInfo singleton and there are exactly two materials, the second one's
				// amount is used instead. For example, 10 over [Churro x5, other x4] gives 2.5.
				return _amountPerUnitPrice / (float)((buildingMaterials[0].item == ChurroInfo.Singleton && buildingMaterials.Count == 2) ? buildingMaterials[1].amount : buildingMaterials[0].amount);
			}
			catch
			{
			}
			// Any exception in the division, such as an empty or null material list, is swallowed
			// and this small constant is returned.
			return 0.0001f;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual ProceduralBuilder GetBuilder(BuildMode mode = BuildMode.Default)
	{
		// The base version returns the multi-place builder whatever mode is passed; subclasses can
		// override it to pick another builder.
		return BuilderMultiPlace.Singleton;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanBeReplaced()
	{
		Debug.Assert(replaceGroup != null);
		// Replacement is ruled out only when the group holds exactly one buildable and that
		// buildable is this one. [this] gives false, while [this, other] or [other] give true. A
		// null group fails the assert and then throws on this line.
		return replaceGroup.buildables.Length != 1 || replaceGroup.buildables[0] != this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void InteractAction()
	{
		// Starts true whenever a procedural editor is open. If the deactivator sub-planner lookup
		// below fails, it stays true, so the reactivation branch still runs. Outside the editors
		// it is false, which leads to the build-menu branch.
		bool luaMachineReActivation = GameModeManager.IsInAnyProceduralEditor();
		if (GameModeManager.IsInAnyProceduralEditor() && MMO.PlayerActionPlanner.TryGetSubPlanner(ProceduralMachineDeactivator.Singleton.deactivatorID, out MachineProcessorStateChangeActionPlanner subPlanner) && subPlanner.info.HasIndex(MMO.PlayerProceduralBuilderState.lastProcMachItemIndex))
		{
			// Flips the stored active state to the opposite of what the processor at the last-used
			// item index currently reports.
			bool flag = subPlanner.info[MMO.PlayerProceduralBuilderState.lastProcMachItemIndex].IsProcessorActive();
			MMO.PlayerProceduralBuilderState.machform_isActive = !flag;
			// From here the flag means whether a Lua state-change planner exists, and that decides
			// the branch taken below.
			luaMachineReActivation = MMO.PlayerActionPlanner.TryGetSubPlanner(LuaMachineStateChangeActionPlanner.Singleton.lockId, out LuaMachineStateChangeActionPlanner subPlanner2);
			if (MMO.PlayerProceduralBuilderState.machform_isActive && luaMachineReActivation)
			{
				int num = -1;
				LuaMachineStateChangeActionPlanner.ProceduralReactivationInfo proceduralReactivationInfo = default(LuaMachineStateChangeActionPlanner.ProceduralReactivationInfo);
				// Linear search for the first entry whose processor index, position, rotation and
				// variant all match the current procedural item.
				for (int i = 0; i < subPlanner2.info.Count; i++)
				{
					LuaMachineStateChangeActionPlanner.ProceduralReactivationInfo proceduralReactivationInfo2 = subPlanner2.info[i];
					if (proceduralReactivationInfo2.processorIndex == MMO.PlayerProceduralBuilderState.lastProcMachItemIndex && proceduralReactivationInfo2.pos == MMO.PlayerProceduralBuilderState.procMachItemPos && proceduralReactivationInfo2.rot == MMO.PlayerProceduralBuilderState.procMachItemRot && proceduralReactivationInfo2.varIndex == MMO.PlayerProceduralBuilderState.procMachItemVarIndex)
					{
						num = i;
						proceduralReactivationInfo = proceduralReactivationInfo2;
						break;
					}
				}
				if (num >= 0)
				{
					// Writes the stored state at the same position as the matching entry, so
					// statusChanges is indexed in step with info.
					subPlanner2.statusChanges[num] = proceduralReactivationInfo.state;
					LuaUICanvasManager.RegisterHint("Procedural Compile", $"Processor assigned Function Library item index {proceduralReactivationInfo.libraryProgramsIndex}");
				}
			}
		}
		if (luaMachineReActivation)
		{
			// Queues a reactivation action built from the player's current procedural builder
			// state.
			MachineReactivationAction machineReactivationAction = new MachineReactivationAction();
			machineReactivationAction.pos = MMO.PlayerProceduralBuilderState.procMachItemPos;
			machineReactivationAction.rot = MMO.PlayerProceduralBuilderState.procMachItemRot;
			machineReactivationAction.isActive = MMO.PlayerProceduralBuilderState.machform_isActive;
			machineReactivationAction.buildableUID = MMO.PlayerProceduralBuilderState.procMachItemBuildableUID;
			machineReactivationAction.varIndex = MMO.PlayerProceduralBuilderState.procMachItemVarIndex;
			PlayerActionPlanner.Singleton.AddAction(machineReactivationAction);
			bool flag2 = false;
			// Loops over the count of presetsNames but reads presetBuildableUIDs, so the two lists
			// must stay the same length and order. The hint is shown only when the UID matches
			// none of the presets.
			for (int j = 0; j < MachinePresetsWindow.Singleton.presetsNames.Count; j++)
			{
				if (machineReactivationAction.buildableUID == MachinePresetsWindow.Singleton.presetBuildableUIDs[j])
				{
					flag2 = true;
					break;
				}
			}
			if (!flag2)
			{
				DynamicHint.NPCReactionFromPreset("lua_interact_procedural_non_plugin", MMO.PlayerProceduralBuilderState.choice_selectedLuaProgramName);
			}
		}
		else
		{
			// Opens the build menu in Default mode and selects this buildable on the first page
			// that has an AddedBuildablesDatabase component.
			buildMode = BuildMode.Default;
			GameModeManager.SwitchActionMode(ActionMode.Build);
			ConstructionHUD.Singleton.DisplayBuildableGrid();
			for (int k = 0; k < ConstructionHUD.Singleton.buildablePages.Length; k++)
			{
				AddedBuildablesDatabase component = ConstructionHUD.Singleton.buildablePages[k].GetComponent<AddedBuildablesDatabase>();
				if ((bool)component)
				{
					component.SelectBuildableEntry(this);
					break;
				}
			}
		}
		// Runs after either branch: window activation is called with null, then the curves window
		// is deactivated.
		CanvasHelper.ActivateWindow(null);
		CanvasHelper.ActivateWindow(ConstructionHUD.Singleton.curves.windowParent, activate: false, doLastWindowActiveFix: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual string GetInteractString()
	{
		// Inside a procedural editor the prompt depends on machform_isActive; outside the editors
		// it is always "Edit".
		if (GameModeManager.IsInAnyProceduralEditor())
		{
			if (MMO.PlayerProceduralBuilderState.machform_isActive)
			{
				return "Activate: <sprite index=0>";
			}
			return "On";
		}
		return "Edit";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool ShowInteractHudPrompt()
	{
		if (GameModeManager.IsInAnyProceduralEditor())
		{
			// In a procedural editor the prompt is shown only while machform_isActive is true.
			return MMO.PlayerProceduralBuilderState.machform_isActive;
		}
		return true;
	}

	public override bool buildable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Whether this can be built is simply the negation of cannotBuild.
			return !cannotBuild;
		}
	}
}
