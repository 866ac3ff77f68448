/*
 * Research unlock asset: name, category, prerequisite unlock IDs, tree visibility, cost in a
 * resource and icon, with static helpers for a category's display name and color.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unlock : UniqueIdScriptableObject
{
	public enum TechCategory
	{
		Misc,
		Logistics,
		Production,
		Power
	}

	public string unlockName;
	public TechCategory category;
	public List<int> prerequisiteIDs = new List<int>();
	public bool showInTechTree;
	public int unlockCost;
	public ResourceInfo resourceType;
	public Sprite unlockSprite;

	public static string GetCategoryName(TechCategory category)
	{
		return category.ToString();
	}

	public static Color GetCategoryColor(TechCategory category)
	{
		switch (category)
		{
			case TechCategory.Logistics:
				return new Color { r = 0.99f, g = 0.75f, b = 0.08f, a = 1f };
			case TechCategory.Production:
				return new Color { r = 0.51f, g = 0.77f, b = 0.87f, a = 1f };
			case TechCategory.Power:
				return new Color { r = 0.11f, g = 0.69f, b = 0.1f, a = 1f };
			default:
				// Misc and any other value fall through to white.
				return new Color { r = 1f, g = 1f, b = 1f, a = 1f };
		}
	}
}
