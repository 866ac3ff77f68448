using System.Collections.Generic;

namespace Crafting
{
	public static class CraftingManager
	{
		public class CraftingQueueInfo
		{
			public List<ResourceInfo> currentQueue = new List<ResourceInfo>();
		}

		public static Dictionary<int, SchematicsRecipeData> recipeDictionary = new Dictionary<int, SchematicsRecipeData>();
		public static Dictionary<SchematicsHeader, Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>>> allRecipesByCategory = new Dictionary<SchematicsHeader, Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>>>();
		public static List<ResourceInfo> allCraftableResources = new List<ResourceInfo>();
		public static List<ResourceInfo> allPowerTabResources = new List<ResourceInfo>();

		public static CraftingQueueInfo craftingQueue = new CraftingQueueInfo();

		public static void AddRecipe(int resultId, SchematicsRecipeData recipe, SchematicsHeader header, SchematicsSubHeader subHeader, bool onPowerTab)
		{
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

		public static void AddToCraftQueue(ResourceInfo resource, int count)
		{
			for (int i = 0; i < count; i++)
				craftingQueue.currentQueue.Add(resource);
		}

		public static bool IsResourceInCraftingQueue(ResourceInfo resource)
		{
			return craftingQueue.currentQueue.Contains(resource);
		}

		public static void RemoveFromCraftQueue(ResourceInfo resource, int count)
		{
			for (int i = craftingQueue.currentQueue.Count - 1; i >= 0 && count > 0; i--)
			{
				if (craftingQueue.currentQueue[i] == resource)
				{
					craftingQueue.currentQueue.RemoveAt(i);
					count--;
				}
			}
		}
	}
}
