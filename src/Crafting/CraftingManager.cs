/*
 * Keeps static recipe lookups and a single shared crafting queue. AddRecipe indexes each recipe by
 * id and by header and subheader, and adds its result to the craftable and power-tab lists without
 * duplicates. AddToCraftQueue appends one entry per unit. UpdateCraftQueue times the front entry
 * and, once it finishes, dequeues it and sends a one-unit CraftAction. RemoveFromCraftQueue drops
 * the most recent matching entries.
 */
using System.Collections.Generic;

namespace Crafting
{
	public static class CraftingManager
	{
		public class CraftingQueueInfo
		{
			public List<SchematicsRecipeData> currentQueue = new List<SchematicsRecipeData>();
			public float craftTimer;
		}

		public static Dictionary<int, SchematicsRecipeData> recipeDictionary = new Dictionary<int, SchematicsRecipeData>();
		public static Dictionary<SchematicsHeader, Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>>> allRecipesByCategory = new Dictionary<SchematicsHeader, Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>>>();
		public static List<ResourceInfo> allCraftableResources = new List<ResourceInfo>();
		public static List<ResourceInfo> allPowerTabResources = new List<ResourceInfo>();

		public static CraftingQueueInfo craftingQueue = new CraftingQueueInfo();

		public static void AddRecipe(int resultId, SchematicsRecipeData recipe, SchematicsHeader header, SchematicsSubHeader subHeader, bool onPowerTab)
		{
			// Re-adding a recipe id replaces its lookup entry but appends it to the category list
			// a second time.
			recipeDictionary[recipe.recipeId] = recipe;
			if (!allRecipesByCategory.TryGetValue(header, out Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>> groups))
				allRecipesByCategory[header] = groups = new Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>>();
			if (!groups.TryGetValue(subHeader, out List<SchematicsRecipeData> recipes))
				groups[subHeader] = recipes = new List<SchematicsRecipeData>();
			recipes.Add(recipe);
			ResourceInfo result = ResourceInfo.GetInfo(resultId);
			if (!allCraftableResources.Contains(result))
				allCraftableResources.Add(result);
			if (onPowerTab && !allPowerTabResources.Contains(result))
				allPowerTabResources.Add(result);
		}

		public static CraftingQueueInfo GetCraftingQueue()
		{
			return craftingQueue;
		}

		public static void AddToCraftQueue(SchematicsRecipeData recipe, int count)
		{
			// A count of zero or less adds nothing.
			for (int i = 0; i < count; i++)
				craftingQueue.currentQueue.Add(recipe);
		}

		public static bool IsResourceInCraftingQueue(ResourceInfo resource)
		{
			return craftingQueue.currentQueue.Exists(recipe => ResourceInfo.GetInfo(recipe.resultId) == resource);
		}

		public static void UpdateCraftQueue(float deltaTime)
		{
			if (craftingQueue.currentQueue.Count == 0)
				return;
			SchematicsRecipeData recipe = craftingQueue.currentQueue[0];
			craftingQueue.craftTimer += deltaTime;
			// The summed deltaTime is compared directly with craftTimeMult; e.g. 2.0 completes
			// after about 2 seconds of frames.
			if (craftingQueue.craftTimer < recipe.craftTimeMult)
				return;
			// Time past the threshold is dropped, so the next entry starts from zero.
			craftingQueue.craftTimer = 0f;
			craftingQueue.currentQueue.RemoveAt(0);
			NetworkLibrary.NetworkAction(new CraftAction { info = new CraftInfo { recipeId = recipe.recipeId } });
		}

		public static void RemoveFromCraftQueue(ResourceInfo resource, int count)
		{
			// Walking backward keeps RemoveAt from shifting unvisited entries and removes the
			// newest queued units first.
			for (int i = craftingQueue.currentQueue.Count - 1; i >= 0 && count > 0; i--)
			{
				if (ResourceInfo.GetInfo(craftingQueue.currentQueue[i].resultId) == resource)
				{
					craftingQueue.currentQueue.RemoveAt(i);
					count--;
				}
			}
		}
	}
}
