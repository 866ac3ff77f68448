/*
 * ScriptableObject holding the game's data tables, loaded from Resources as "Game Data" the first
 * time instance is read. That load runs LinkReferences, which attaches recipes to their resources
 * and registers them with the crafting manager. It also points the resource fields of unlocks,
 * upgrades and voxel regions at the ResourceInfo held in resources under the same ID, and fills
 * the static voxel lookup tables from each region's bounds. Resource lookups by ID use a
 * dictionary that is rebuilt whenever its size differs from the resource list.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameData : ScriptableObject
{
	public static GameData _instance;

	public static GameData instance
	{
		get
		{
			// If the load finds nothing, _instance stays null and every later read tries the load
			// again.
			if (_instance == null)
			{
				_instance = Resources.Load<GameData>("Game Data");
				_instance?.LinkReferences();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Reading this can itself start the lazy load.
	/// </summary>
	public static bool HasLoaded => instance != null;

	public GameDataGroup<ResourceInfo> resources = new GameDataGroup<ResourceInfo>();
	public GameDataGroup<Unlock> unlocks = new GameDataGroup<Unlock>();
	public GameDataGroup<UpgradeInfo> upgrades = new GameDataGroup<UpgradeInfo>();
	public GameDataGroup<KeyItemData> keyItems = new GameDataGroup<KeyItemData>();
	public GameDataGroup<DatabankEntryData> databankEntries = new GameDataGroup<DatabankEntryData>();
	public GameDataGroup<NarrativeEntryData> narrativeEntries = new GameDataGroup<NarrativeEntryData>();
	public List<SchematicsHeader> schematicsHeaders = new List<SchematicsHeader>();
	public List<SchematicsRecipeData> schematicsRecipes = new List<SchematicsRecipeData>();
	public float assemblerSpeedMultiplier = 1f;
	public float smelterSpeedMultiplier = 1f;
	public int fabricationJarFleshVariant;
	public CreatureLibrary rfLibraryAccess = new CreatureLibrary();

	/// <summary>
	/// Static tables filled by LinkReferences that map grid cells to materials and consumption
	/// cells; where regions overlap, the later region's material overwrites the earlier one's.
	/// </summary>
	public static readonly Dictionary<Vector3Int, VoxelMaterial> voxelTypes = new Dictionary<Vector3Int, VoxelMaterial>();
	public static readonly HashSet<Vector3Int> consumptionBlocks = new HashSet<Vector3Int>();
	public List<VoxelRegion> voxelRegions = new List<VoxelRegion>();
	public GameDataGroup<QuestData> quests = new GameDataGroup<QuestData>();

	private Dictionary<int, ResourceInfo> _resourcesById;

	public static ushort orePerVoxel = 1;
	public static bool infiniteOre;

	/// <summary>
	/// Rebuilds the ID map from the resource list, so with duplicate IDs the later entry wins.
	/// Array.Resize then sets the handmade table to the list length, keeping existing entries and
	/// padding with null or cutting off the excess.
	/// </summary>
	public void PopulateAllResourceInfoDictionary()
	{
		_resourcesById = new Dictionary<int, ResourceInfo>();
		foreach (ResourceInfo res in resources.AllContainedSOs)
			_resourcesById[res.UniqueId] = res;
		System.Array.Resize(ref resources._handmadeItemsIndexTable, resources.AllContainedSOs.Count);
	}

	public bool TryGetResource(int resId, out ResourceInfo info)
	{
		// The rebuild check compares only counts: 10 cached against 11 listed rebuilds, but a
		// same-size swap of entries does not.
		if (_resourcesById == null || _resourcesById.Count != resources.AllContainedSOs.Count)
			PopulateAllResourceInfoDictionary();
		return _resourcesById.TryGetValue(resId, out info);
	}

	public static bool GetResource_RepFast(Vector3Int place, int lod, out ushort placeType, out ushort amount)
	{
		amount = 0;
		placeType = 0;
		// A cell missing from voxelTypes returns false with both outputs zero.
		if (!voxelTypes.TryGetValue(place, out VoxelMaterial voxel))
			return false;
		placeType = (ushort)voxel.resourceType.UniqueId;
		// A known cell always yields the global orePerVoxel amount (1 unless game-mode settings
		// change it) with the material's resource ID.
		amount = orePerVoxel;
		return true;
	}

	public static bool CheckHasConsumption_Blocks_Fast(Vector3Int place)
	{
		return consumptionBlocks.Contains(place);
	}

	public static CommandMachine.ResourceFilterType GetResourceTags(int resId)
	{
		// Goes through ResourceInfo.GetInfo rather than this instance's ID dictionary.
		return ResourceInfo.GetInfo(resId).resourceTags;
	}

	public SchematicsRecipeData GetRecipe(int recipeId)
	{
		return schematicsRecipes.Find(recipe => recipe.recipeId == recipeId);
	}

	private void LinkReferences()
	{
		foreach (SchematicsRecipeData recipe in schematicsRecipes)
		{
			foreach (int resId in recipe.resIds)
			{
				// Resource IDs in the recipe that are not in resources are skipped.
				if (TryGetResource(resId, out ResourceInfo info))
					info.relevantSchematics.Add(recipe);
			}
			// The final flag is true only when the recipe's header sits at index 3 of
			// schematicsHeaders; a header missing from the list gives -1 and so false.
			Crafting.CraftingManager.AddRecipe(recipe.resultId, recipe, recipe.header, recipe.subHeader, schematicsHeaders.IndexOf(recipe.header) == 3);
		}
		foreach (Unlock unlock in unlocks.AllContainedSOs)
			unlock.resourceType = LinkResource(unlock.resourceType);
		foreach (UpgradeInfo upgrade in upgrades.AllContainedSOs)
			upgrade.ResourceType = LinkResource(upgrade.ResourceType);
		foreach (VoxelRegion region in voxelRegions)
		{
			region.material.resourceType = LinkResource(region.material.resourceType);
			// Bounds are inclusive on every axis, e.g. min (0,0,0) to max (1,0,2) covers 2 x 1 x 3
			// = 6 cells.
			for (int x = region.min.x; x <= region.max.x; x++)
			{
				for (int y = region.min.y; y <= region.max.y; y++)
				{
					for (int z = region.min.z; z <= region.max.z; z++)
					{
						voxelTypes[new Vector3Int(x, y, z)] = region.material;
						// A cell is only ever added to consumptionBlocks here, so a later region
						// without the flag does not remove it.
						if (region.consumptionBlock)
							consumptionBlocks.Add(new Vector3Int(x, y, z));
					}
				}
			}
		}
	}

	/// <summary>
	/// A null reference and an ID missing from resources both map to ResourceInfo.nullInfo.
	/// </summary>
	private ResourceInfo LinkResource(ResourceInfo reference)
	{
		return reference != null && TryGetResource(reference.UniqueId, out ResourceInfo info) ? info : ResourceInfo.nullInfo;
	}
}
