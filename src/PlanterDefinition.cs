/*
 * Defines how a planter machine stores, hands out, shows and saves its seeds and growing plants.
 * CreateResourceContainerImplementation supplies the resource delegates, which read each slot of
 * each inventory and filter seeds by their Seed tag. Register adds two dynamic matrices per slot,
 * a base at slotDynamicMatrixIndices[i] and the plant at the next index, and UpdateStreamedVisuals
 * rescales them from each slot's growth state. Growing slots are saved as a compact list of seed
 * type and progress, and their item slots in the save are emptied; loading puts them back into
 * plant slots in order.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public partial class PlanterDefinition : MachineDefinition<PlanterInstance, PlanterDefinition>
{
	[System.Serializable]
	public class ExtraPlanterPlantSlotSaveData
	{
		public int seedType;
		public float growthTime;
	}

	[System.Serializable]
	public class ExtraPlanterSaveData
	{
		public List<ExtraPlanterPlantSlotSaveData> slotData;
	}

	public float craftingEfficiency;

	[System.NonSerialized]
	public int[] slotDynamicMatrixIndices;

	/// <summary>
	/// Runtime copy of the tunable values, filled from the serialized fields by
	/// InitOverrideSettings.
	/// </summary>
	[System.NonSerialized]
	public PlanterOverrideSettings runtimeSettings;
	public struct  PlanterOverrideSettings
	{
		public float craftingEfficiency;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ShouldTieIdleAudioWithIsOnState()
	{
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<PlanterInstance> CreateResourceContainerImplementation()
	{
		PlanterFunctions dm = new PlanterFunctions();
		dm.CanGiveAnyResource = (ref PlanterInstance me) =>
		{
			for (int i = 0; i < me.commonInfo.resourceInventories.Length; i++)
			{
				ref Inventory inventory = ref me.commonInfo.resourceInventories[i];
				ResourceStack[] slots = inventory.resources;
				for (int j = 0; j < slots.Length; j++)
				{
					ref ResourceStack slot = ref slots[j];
					if (!slot.isEmpty)
						return true;
				}
			}

			return false;
		};

		// Needs one slot holding at least count of the resource, without summing across slots; for
		// example, two slots of 3 each fail a request for 5.
		dm.CanGiveResources = (ref PlanterInstance me, int resId, int count) =>
		{
			for (int i = 0; i < me.commonInfo.resourceInventories.Length; i++)
			{
				ref Inventory inventory = ref me.commonInfo.resourceInventories[i];
				ResourceStack[] slots = inventory.resources;

				for (int j = 0; j < slots.Length; j++)
				{
					ref ResourceStack slot = ref slots[j];
					if (!slot.isEmpty)
					{
						if (slot.resourceId == resId && slot.amount >= count)
							return true;
					}
				}
			}

			return false;
		};

		dm.PeekResourcesToBeTaken = (ref PlanterInstance me) =>
		{
			List<ResourceStack> outList = new List<ResourceStack>();

			for (int i = 0; i < me.commonInfo.resourceInventories.Length; i++)
			{
				ref Inventory inventory = ref me.commonInfo.resourceInventories[i];
				ResourceStack[] slots = inventory.resources;

				for (int j = 0; j < slots.Length; j++)
				{
					ref ResourceStack slot = ref slots[j];

					if (!slot.isEmpty)
						outList.Add(new ResourceStack(slot.resourceId, slot.amount));
				}
			}

			return outList;
		};

		dm.RefreshInventoryState = (ref PlanterInstance me) =>
		{
			int numInvs = me.commonInfo.resourceInventories.Length;

			for (int i = 0; i < numInvs; i++)
			{
				ref Inventory inv = ref me.commonInfo.resourceInventories[i];
				inv.ResetCollapsedState();
				inv.CollapseInventory(CommandMachine.ResourceFilterType.Seed);
			}
		};

		// Only stacks tagged as seeds are removed and emptied; other stacks stay where they are.
		dm.TakeAll = (ref PlanterInstance me) =>
		{
			List<ResourceStack> outList = new List<ResourceStack>();

			for (int i = 0; i < me.commonInfo.resourceInventories.Length; i++)
			{
				ref Inventory inventory = ref me.commonInfo.resourceInventories[i];
				ResourceStack[] slots = inventory.resources;

				for (int j = 0; j < slots.Length; j++)
				{
					ref ResourceStack slot = ref slots[j];

					if (!slot.isEmpty)
					{
						if (GameData.GetResourceTags(slot.resourceId).HasFlag(CommandMachine.ResourceFilterType.Seed))
						{
							outList.Add(slots[j]);
							slot = ResourceStack.emptyStack;
						}
					}
				}
			}

			return outList;
		};

		// Takes from the first non-empty slot whose tags include the filter, asking for a random
		// count from 1 up to maxCount, which TakeOneStackHelper then limits to what the slot
		// holds.
		dm.TakeAvailableRes = (ref PlanterInstance me, out ResourceStack stack, in Vector3Int takePos, int filterType, int maxCount) =>
		{
			for (int i = 0; i < me.commonInfo.resourceInventories.Length; i++)
			{
				ref Inventory inventory = ref me.commonInfo.resourceInventories[i];
				ResourceStack[] slots = inventory.resources;

				for (int j = 0; j < slots.Length; j++)
				{
					ref ResourceStack slot = ref slots[j];
					if (!slot.isEmpty && GameData.GetResourceTags(slot.resourceId).HasFlag((CommandMachine.ResourceFilterType)filterType))
					{
						int numTaken = RNG.RandRangeInt(1, maxCount + 1, RNG.Global);
						numTaken = CommandMachine.TakeOneStackHelper(ref slot, numTaken);
						stack = new ResourceStack(slot.resourceId, numTaken);

						return true;
					}
				}
			}

			stack = default;
			return false;
		};

		return dm;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.Planter;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CacheUpdateDelegates()
	{
		
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateStreamedVisuals(ref PlanterInstance inst, Span<Matrix4x4> dynamicLocalMatrices, ref StreamedMachineData<PlanterInstance, PlanterDefinition> streamedData, float dt)
	{
		PlanterDefinition myDef = streamedData.definition;

		// While the machine is on, slots are read up to inv.slotMax, so plantSlots must be at
		// least that long.
		if (inst.IsOn)
		{
			ref Inventory inv = ref inst.commonInfo.resourceInventories[0];

			for (int i = 0; i < inv.slotMax; i++)
			{
				ref PlanterInstance.PlantSlot info = ref inst.plantSlots[i];

				if (info.state == PlanterInstance.PlantState.Growing)
				{
					info.growthProgress += dt;
					if (info.growthProgress >= info.totalGrowthDuration)
					{
						info.state = PlanterInstance.PlantState.Harvestable;

						// A finished plant is hidden by zeroing its matrix, and the base is scaled
						// out to gridSlotSize.
						dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i] + 1] = Matrix4x4.zero;

						Matrix4x4 baseMat = dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i]];
						baseMat.m00 = myDef.gridSlotSize;
						baseMat.m22 = myDef.gridSlotSize;
						dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i]] = baseMat;
					}
					else
					{
						// The plant widens on x and z as it grows; for example, halfway with
						// growthSizeMulti 2 gives a scale of 2, and the base is held at 1.
						float growthProgress = info.growthProgress / info.totalGrowthDuration;
						float val = growthProgress * myDef.growthSizeMulti + 1f;
						Matrix4x4 plantMat = dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i] + 1];
						plantMat.m00 = val;
						plantMat.m22 = val;
						dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i] + 1] = plantMat;

						Matrix4x4 baseMat = dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i]];
						baseMat.m00 = 1f;
						baseMat.m22 = 1f;
						dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i]] = baseMat;
					}
				}
				else
				{
					dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i] + 1] = Matrix4x4.zero;
					Matrix4x4 baseMat = dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i]];
					baseMat.m00 = myDef.gridSlotSize;
					baseMat.m22 = myDef.gridSlotSize;
					dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i]] = baseMat;
				}
			}
		}
		else
		{
			// While off, only non-empty slots are reset, and all of them are shown as hidden
			// plants on full-size bases whatever their growth state.
			for (int i = 0; i < inst.plantSlots.Length; ++i)
			{
				ref PlanterInstance.PlantSlot info = ref inst.plantSlots[i];

				if (info.state != PlanterInstance.PlantState.Empty)
				{
					dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i] + 1] = Matrix4x4.zero;
					Matrix4x4 baseMat = dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i]];
					baseMat.m00 = myDef.gridSlotSize;
					baseMat.m22 = myDef.gridSlotSize;
					dynamicLocalMatrices[streamedData.firstDynamicMatrixIndex + myDef.slotDynamicMatrixIndices[i]] = baseMat;
				}
			}
		}
			
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitOverrideSettings()
	{
		runtimeSettings.craftingEfficiency = craftingEfficiency;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineInstanceList<PlanterInstance, PlanterDefinition> GenerateMachineList()
	{
		return new PlanterMachineList();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref PlanterInstance newInstance)
	{
		newInstance.plantSlots = new PlanterInstance.PlantSlot[capacity];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Register(MachineManager machineManager)
	{
		base.Register(machineManager);

		// Matrices are appended only the first time, so a second registration keeps the indices it
		// already has.
		if (slotDynamicMatrixIndices == null || slotDynamicMatrixIndices.Length == 0)
		{
			slotDynamicMatrixIndices = new int[capacity];
			RuntimeMachines runtimeAsset = (RuntimeMachines)machineManager.info.individualMachineAssets[_MachineTypeEnum];
			var matrices = runtimeAsset.dynamicMatricesManager.Matrices;

			// Two matrices per slot are added after the existing ones; for example, capacity 4 on
			// 10 matrices gives base indices 10, 12, 14 and 16.
			int matricesToAdd = capacity << 1;
			int index = matrices.Length;

			Matrix4x4[] newMatrices = new Matrix4x4[matrices.Length + matricesToAdd];
			Array.Copy(runtimeAsset.dynamicMatricesManager.Matrices, newMatrices, matrices.Length);
			runtimeAsset.dynamicMatricesManager.Matrices = newMatrices;

			for (int i = 0; i < capacity; ++i)
			{
				slotDynamicMatrixIndices[i] = index;

				Matrix4x4 baseTransform = machineManager.info.prefab.transform.localToWorldMatrix;
				// Each base sits at its slot location, raised by half a slot height, scaled to
				// gridSlotSize and combined with the prefab's local-to-world matrix.
				Vector3 location = slotLocations[i] + new Vector3(symmetricalZero, 1f, symmetricalZero) * (gridSlotSize * 0.5f);
				Vector3 scale = new Vector3(gridSlotSize, gridSlotSize, gridSlotSize);
				Matrix4x4 basePlantTransform = MachineManager.GetTransformMatrix(Quaternion.identity, location, scale);
				baseTransform *= basePlantTransform;
				runtimeAsset.dynamicMatricesManager.Matrices[index++] = baseTransform;
				//Plant 
				runtimeAsset.dynamicMatricesManager.Matrices[index++] = Matrix4x4.zero;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref PlanterInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		if (inst.commonInfo.resourceInventories != null && inst.commonInfo.resourceInventories.Length > 0)
		{
			ExtraPlanterSaveData extraAuxData = new ExtraPlanterSaveData();
			ref PlanterInstance.PlantSlot[] infos = ref inst.plantSlots;

			for (int i = 0; i < infos.Length; i++)
			{
				// Only growing slots are written, in slot order and with no slot index; their
				// matching entries in item slot list 0 are zeroed.
				if (infos[i].state == PlanterInstance.PlantState.Growing)
				{
					ExtraPlanterPlantSlotSaveData plantSlotSaveData = new ExtraPlanterPlantSlotSaveData
					{
						seedType = infos[i].plantId,
						growthTime = infos[i].growthProgress,
					};

					if (extraAuxData.slotData == null)
						extraAuxData.slotData = new List<ExtraPlanterPlantSlotSaveData>();

					ref NetworkInventorySlot slotData = ref saveData.itemSlots[0][i];
					slotData.resID = 0;
					slotData.quantity = 0;

					extraAuxData.slotData.Add(plantSlotSaveData);
				}
			}

			saveData.customMachineSaveData = extraAuxData;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref PlanterInstance inst, in SaveState.BuildableSaveData saveData)
	{
		if (saveData.customMachineSaveData != null)
		{
			ExtraPlanterSaveData extraPlanterSaveData = (ExtraPlanterSaveData)saveData.customMachineSaveData;
			if (extraPlanterSaveData.slotData == null)
				return;

			// Each loaded slot gets extra progress starting at 1 second and growing by 0.1, e.g.
			// 1.0 for the first and 1.1 for the second. When the offset reaches 30, after about
			// 290 slots, it goes back to 0 and that slot keeps its existing progress.
			float delay = 1f;

			for (int i = 0; i < extraPlanterSaveData.slotData.Count; i++)
			{
				var slotDat = extraPlanterSaveData.slotData[i];
				// Saved entries fill plant slots from index 0 in order, so growing plants end up
				// in the first slots.
				ref PlanterInstance.PlantSlot slotInfo = ref inst.plantSlots[i];

				if (delay >= 30f)
				{
					delay = 0f;
					Debug.Log("Action Waiting a second");
				}
				else
				{
					slotInfo.growthProgress = slotDat.growthTime + delay;
					delay += 0.1f;
				}

				slotInfo.state = PlanterInstance.PlantState.Growing;
				slotInfo.plantId = slotDat.seedType;
				// Uses the first recipe for this seed with a positive growth time; if none
				// matches, the recipe id is −1 and the duration is 0.
				SchematicsRecipeData recipe = GameData.instance.schematicsRecipes.Find(r => r.planterPlantId == slotDat.seedType && r.growthTime > 0f);
				slotInfo.recipeId = recipe != null ? recipe.recipeId : -1;
				slotInfo.totalGrowthDuration = recipe != null ? recipe.growthTime : 0f;
			}
		}
	}

}
