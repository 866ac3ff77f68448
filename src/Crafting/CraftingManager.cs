using System.Collections.Generic;

namespace Crafting
{
	public static class CraftingManager
	{
		public class CraftingQueueInfo
		{
			public List<ResourceInfo> currentQueue = new List<ResourceInfo>();
		}

		public static List<ResourceInfo> allCraftableResources = new List<ResourceInfo>();
		public static List<ResourceInfo> allPowerTabResources = new List<ResourceInfo>();

		public static CraftingQueueInfo craftingQueue = new CraftingQueueInfo();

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
