/*
 * Describes one resource type as a uniquely identified asset and looks resources up in the catalog
 * held by GameData.instance. Lookups by id, or by type and plant type, return nullInfo when
 * nothing matches or there is no GameData. The text matcher returns null instead, so callers must
 * check for the right one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ResourceInfo : UniqueIdScriptableObject
{
	/// <summary>
	/// Sentinel with id -1 that GetInfo and TryGetResourceInfo return instead of null. Compare
	/// against it to detect a missing resource.
	/// </summary>
	public static readonly ResourceInfo nullInfo = new ResourceInfo { UniqueId = -1, name = "None" };

	public string displayName;
	public Sprite icon;
	public string logNameOverride;
	public ResType type;
	public int plantType;
	public int maxItemStack;
	public float fuelWeight;
	public bool isFuel;
	public bool isCategoryInventory;
	public bool isPackable;
	public bool isRefinedResource;
	public float structureHealth;
	public DestructibleData destructible;
	public int harvestLayer;
	public CommandMachine.ResourceFilterType resourceTags;

	/// <summary>
	/// Runtime-only list that Unity does not serialize, so it starts empty after every load.
	/// </summary>
	[NonSerialized]
	public List<SchematicsRecipeData> relevantSchematics = new List<SchematicsRecipeData>();

	public bool allowStacking => maxItemStack > 1;

	public virtual bool buildable => false;

	public string GetDisplayName()
	{
		// A null or empty displayName falls back to the asset name.
		return string.IsNullOrEmpty(displayName) ? name : displayName;
	}

	public static ResourceInfo GetInfo(int resId)
	{
		GameData data = GameData.instance;
		return data != null && data.TryGetResource(resId, out ResourceInfo info) ? info : nullInfo;
	}

	public static bool TryGetResourceInfo(ResType type, int plantType, out ResourceInfo info)
	{
		if (GameData.instance != null)
		{
			// Linear scan in which the first resource matching both type and plantType wins.
			foreach (ResourceInfo res in GameData.instance.resources.AllContainedSOs)
			{
				if (res.type == type && res.plantType == plantType)
				{
					info = res;
					return true;
				}
			}
		}
		info = nullInfo;
		return false;
	}

	public static ResourceInfo GetResourceInfoFromAnyMatcher(string matcher)
	{
		if (GameData.instance == null)
			return null;
		// A purely numeric matcher is used only as an id and never falls back to a name match, so
		// "12" cannot find a resource named 12.
		if (int.TryParse(matcher, out int resId))
			return GameData.instance.TryGetResource(resId, out ResourceInfo byId) ? byId : null;
		// Spaces become underscores on both sides and case is ignored, so "iron ore" matches a
		// resource named Iron_Ore. matcher must not be null.
		string wanted = matcher.Replace(" ", "_");
		foreach (ResourceInfo res in GameData.instance.resources.AllContainedSOs)
		{
			if (string.Equals(res.name.Replace(" ", "_"), wanted, StringComparison.InvariantCultureIgnoreCase))
				return res;
		}
		return null;
	}
}
