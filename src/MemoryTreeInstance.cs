/*
 * Runs one memory tree machine that turns research cores from its input inventory into cores
 * placed at fixed spots around it. SimUpdate counts a build timer while a core is in the input,
 * and on each full period FindCorePlace scans the precomputed corePlaces with the shared lastFound
 * cursor, then BuildCore places the core. FillCorePlaces must run before any search: it rebuilds
 * corePlaces from the definition's offsets and the grid origin and records which chunk columns
 * those places touch. The deconstruct and add-validation helpers keep inventory 0 as the single
 * core input slot.
 */
using System;
using UnityEngine;
using Random = System.Random;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Burst.Intrinsics;

[System.Serializable]
public partial struct MemoryTreeInstance : IMachineInstance<MemoryTreeInstance, MemoryTreeDefinition>
{
	public enum ErrorState : int
	{
		None = 0,
		Full,
		Unpowered,
	}

	[System.Serializable]
	public struct PendingCore
	{
		public Vector3Int place;
		public uint machineId;
		public uint memoryTreeId;
		public int coreType;
		public ResearchCoreDefinition.CoreType type;
	}

	public GridInfo gridInfo;
	public PowerInfo powerInfo;
	public CommonMachineInfo commonInfo;

	public int numInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => commonInfo.resourceInventories.Length;
	}

	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => 1f;
	}

	public MemoryTreeDefinition _myDef;
	/// <summary>
	/// Filled up to pendingCoreCount; ClearPendingCores zeroes the whole array and resets the
	/// count.
	/// </summary>
	public PendingCore[] pendingCores;
	public int pendingCoreCount;

	/// <summary>
	/// Seconds gathered toward the next build; SimUpdate keeps any overshoot past buildDuration
	/// instead of dropping it.
	/// </summary>
	public float coreBuildTimer;
	public bool canBuild;

	/// <summary>
	/// Absolute grid places checked for building, in the definition's order; FindCorePlace reads
	/// them by index up to MemoryTreeMachineList.ChecksPerTree.
	/// </summary>
	public Vector3Int[] corePlaces;

	/// <summary>
	/// Chunk column numbers covered by corePlaces, rebuilt each time FillCorePlaces runs.
	/// </summary>
	public HashSet<int> affectedChunks;

	/// <summary>
	/// Search cursor into corePlaces, shared by SimUpdate, GetErrorState and UpdateCanBuild through
	/// FindCorePlace.
	/// </summary>
	public int lastFound;

	/// <summary>
	/// Forces a build check even when canBuild is false; SimUpdate clears it once the input holds
	/// no core.
	/// </summary>
	public bool needCheckBuildStatus;

	public MemoryTreeDefinition myDef 
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => _myDef;
		[MethodImpl(MethodImplOptions.NoInlining)]
		set => _myDef = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref MemoryTreeInstance inst)
	{
		return ref inst.commonInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref MemoryTreeInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref MemoryTreeInstance inst)
	{
		return ref inst.powerInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo()
	{
		return gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo)
	{
		this.gridInfo = newGridInfo;
	}

	/// <summary>
	/// Core places are only computed when a scene object is attached, so an instance without one
	/// keeps its old corePlaces.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		myDef.ScheduleUpdate();

		if (obj != null)
			FillCorePlaces();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in MemoryTreeInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		pendingCores = src.pendingCores;
		pendingCoreCount = src.pendingCoreCount;
		coreBuildTimer = src.coreBuildTimer;
		corePlaces = src.corePlaces;
		affectedChunks = src.affectedChunks;
		lastFound = src.lastFound;
		needCheckBuildStatus = src.needCheckBuildStatus;
		CoreId = src.CoreId;
		PlaceId = src.PlaceId;
		Destructed = src.Destructed;
		_myDef = src._myDef;
		canBuild = src.canBuild;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetInputInventory()
	{
		return ref commonInfo.resourceInventories[0];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool FindCoreInInventory(out int stackIndex, out ResearchCoreDefinition info)
	{
		Inventory input = GetInputInventory();
		for (stackIndex = 0; stackIndex < input.slotMax; stackIndex++)
		{
			ResourceStack stack = input.resources[stackIndex];
			info = stack.isEmpty ? null : ResourceInfo.GetInfo(stack.resourceId) as ResearchCoreDefinition;
			if (info != null)
				return true;
		}

		stackIndex = 0;
		info = null;
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		// Values are read into locals before the build step so the definition's update below gets
		// the same place hash, origin and core id.
		int placeHash = PlaceId;
		ref GridInfo gridInfo = ref GetGridInfoRef(ref this);
		Vector3Int basePlace = gridInfo.originGridCoord;
		int coreId = CoreId;
		MemoryTreeDefinition def = myDef;

		// Example: with buildDuration 2 and dt 0.5, four ticks with a core present bring the timer
		// to 2, one build is attempted and the timer drops back to 0.
		if (needCheckBuildStatus || (canBuild && !Built))
		{
			if (FindCoreInInventory(out int invSlot, out var info))
			{
				coreBuildTimer += dt;

				if (coreBuildTimer >= def.buildDuration)
				{
					def.ScheduleUpdate();
					// Subtracting rather than zeroing carries leftover time into the next period;
					// the timer is reduced even when no free place is found.
					coreBuildTimer -= def.buildDuration;

					if(FindCorePlace(out var corePlace, ref lastFound))
					{
						BuildCore(corePlace, info, invSlot);
					}
				}
			}
			else
			{
				needCheckBuildStatus = false;
				coreBuildTimer = 0f;
			}
		}

		// Runs on every tick whether or not a build was attempted, and receives this instance by
		// value.
		def.SimUpdate(placeHash, dt, this, ref gridInfo, ref powerInfo, basePlace, coreId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ErrorState GetErrorState()
	{
		// The power check is made first, so an instance that is both unpowered and full reports
		// Unpowered.
		if (DoUpdatePower)
			return ErrorState.Unpowered;
		else if (!FindCorePlace(out _))
			return ErrorState.Full;

		return ErrorState.None;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateCanBuild()
	{
		FindCoreInInventory(out _, out _);
		canBuild = !DoUpdatePower && FindCorePlace(out _);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearPendingCores()
	{
		Array.Clear(pendingCores, 0, pendingCores.Length);
		pendingCoreCount = 0;
		coreBuildTimer = 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FillCorePlaces()
	{
		ClearPendingCores();

		for (int i = 0; i < corePlaces.Length; i++)
		{
			corePlaces[i] = myDef.corePlaces[i] + gridInfo.originGridCoord;
		}

		affectedChunks.Clear();
		// The first and last entries are used as the low and high corners of the box passed to
		// ChunkOverlapHelper.
		Vector3Int minStart = corePlaces[0];
		Vector3Int maxEnd = corePlaces[MemoryTreeMachineList.ChecksPerTree - 1];

		ChunkOverlapHelper(in minStart, in maxEnd, affectedChunks);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ChunkOverlapHelper(in Vector3Int minStart, in Vector3Int maxEnd, HashSet<int> chunkColNums)
	{
		int x_Min = minStart.x / ChunkPowerMachine.chunkSize;
		int y_Min = minStart.y / ChunkPowerMachine.chunkSize;
		int z_Min = minStart.z / ChunkPowerMachine.chunkSize;

		int x_Max = maxEnd.x / ChunkPowerMachine.chunkSize;
		int y_Max = maxEnd.y / ChunkPowerMachine.chunkSize;
		int z_Max = maxEnd.z / ChunkPowerMachine.chunkSize;

		for (int x_col = x_Min * ChunkPowerMachine.chunkSize; x_col <= x_Max * ChunkPowerMachine.chunkSize; x_col += ChunkPowerMachine.chunkSize)
		{
			for (int y_col = y_Min * ChunkPowerMachine.chunkSize; y_col <= y_Max * ChunkPowerMachine.chunkSize; y_col += ChunkPowerMachine.chunkSize)
			{
				for (int z_col = z_Min * ChunkPowerMachine.chunkSize; z_col <= z_Max * ChunkPowerMachine.chunkSize; z_col += ChunkPowerMachine.chunkSize)
				{
					ChunkPowerMachine.GetChunkColNum(x_col, y_col, z_col, out int chunkColNum);
					chunkColNums.Add(chunkColNum);
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool FindCorePlace(out Vector3Int place)
	{
		return FindCorePlace(out place, ref lastFound);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool FindCorePlace(out Vector3Int place, ref int startSearchAt)
	{
		// The cursor is advanced past rejected entries and left on the found index, so a found
		// place is returned again until it stops qualifying; a search that finds none starts the
		// next one from the first entry.
		for (;startSearchAt < MemoryTreeMachineList.ChecksPerTree; startSearchAt++)
		{
			//Filter 
			Vector3Int searchPlace = corePlaces[startSearchAt];

			// A place passes only if a resource can be read there, its type is placeable, it has
			// consumption blocks, and a machine at that vertex has an OffAreaPipe with this tree's
			// CoreId.
			if (!GameData.GetResource_RepFast(searchPlace, 0, out ushort placeType, out _))
				continue;

			if (!placeableFilter_NoInterupts.GetAllowed(placeType))
				continue;

			//Extra Filter 
			if (!GameData.CheckHasConsumption_Blocks_Fast(searchPlace))
				continue;

			//Detailed check
			ConnectedMachinesNoInterrupt m = GameState.ConnectionSingleton.GetConnectedMachinesNoInterruptAtVertex(searchPlace);

			if (m != null && m.pipeCount > 0)
			{
				for (int i = 0; i < m.pipeCount; i++)
				{
					if (m.pipes[i] is OffAreaPipe pipe && pipe.CoreId == CoreId)
					{
						place = searchPlace;
						return true;
					}
				}
			}
		}

		startSearchAt = 0;
		place = default;
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref MemoryTreeInstance me)
	{
		List<ResourceStack> resList = new List<ResourceStack>();

		//Inventories
		//do not return the first core still in the inventory

		for (int i = 1; i < me.commonInfo.resourceInventories.Length; i++)
		{
			ref Inventory inventory = ref me.commonInfo.resourceInventories[i];
			ResourceStack[] slots = inventory.resources;

			for (int j = 0; j < slots.Length; j++)
			{
				ref ResourceStack slot = ref slots[j];

				if (!slot.isEmpty)
				{
					ResourceStack stack = slots[j];
					resList.Add(stack);
				}
			}
		}

		//Pending cores return as stacks of 1
		for (int i = 0; i < me.pendingCoreCount; i++)
		{
			resList.Add(new ResourceStack(me.pendingCores[i].coreType, 1));
		}

		return resList;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> GetAllResourcesOnDeconstruct()
	{
		return GetAllResourcesOnDeconstruct(ref this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ValidateAddResources(ref MemoryTreeInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		slotNum = 0;
		Inventory inventory = me.commonInfo.resourceInventories[inventoryIndex];
		ResourceStack slot = inventory.resources[slotNum];

		if (!slot.isEmpty && slot.resourceId != resId)
			return false;

		ResourceInfo res = ResourceInfo.GetInfo(resId);

		switch (validationType)
		{
			case AddResourceValidationType.Add:
				if (GameState.TestingEditMenu)
					break;

				bool hasAmount = slot.amount >= 1;
				if (!hasAmount)
					return false;

				bool canDeductAnyAmount = AddResourceValidation.CanDeductResourcesAnyAmount(res, slot.amount);

				if (!canDeductAnyAmount)
					return false;

				break;

			case AddResourceValidationType.Set:
				break;
		}

		int available = res.maxItemStack - slot.amount;

		return available > 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		return ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<MemoryTreeInstance>.CopyFrom(in MemoryTreeInstance src)
	{
		CopyFrom(in src);
	}

	public FunctionContainerForMachineInstance<MemoryTreeInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => new MemoryTreeDefinition.MemoryTreeFunctions();
	}
}
