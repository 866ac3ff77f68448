using System.Collections.Generic;
using UnityEngine;

public class GameData : ScriptableObject
{
	public static GameData _instance;

	public static GameData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Resources.Load<GameData>("Game Data");
				_instance?.LinkReferences();
			}
			return _instance;
		}
	}

	public static bool HasLoaded => instance != null;

	public GameDataGroup<ResourceInfo> resources = new GameDataGroup<ResourceInfo>();
	public GameDataGroup<Unlock> unlocks = new GameDataGroup<Unlock>();
	public GameDataGroup<UpgradeInfo> upgrades = new GameDataGroup<UpgradeInfo>();
	public GameDataGroup<KeyItemData> keyItems = new GameDataGroup<KeyItemData>();
	public GameDataGroup<DatabankEntryData> databankEntries = new GameDataGroup<DatabankEntryData>();
	public GameDataGroup<NarrativeEntryData> narrativeEntries = new GameDataGroup<NarrativeEntryData>();
	public GameDataGroup<QuestData> quests = new GameDataGroup<QuestData>();

	private Dictionary<int, ResourceInfo> _resourcesById;

	public bool TryGetResource(int resId, out ResourceInfo info)
	{
		if (_resourcesById == null)
		{
			_resourcesById = new Dictionary<int, ResourceInfo>();
			foreach (ResourceInfo res in resources.AllContainedSOs)
				_resourcesById[res.UniqueId] = res;
		}
		return _resourcesById.TryGetValue(resId, out info);
	}

	private void LinkReferences()
	{
		foreach (Unlock unlock in unlocks.AllContainedSOs)
			unlock.resourceType = LinkResource(unlock.resourceType);
		foreach (UpgradeInfo upgrade in upgrades.AllContainedSOs)
			upgrade.ResourceType = LinkResource(upgrade.ResourceType);
	}

	private ResourceInfo LinkResource(ResourceInfo reference)
	{
		return reference != null && TryGetResource(reference.UniqueId, out ResourceInfo info) ? info : ResourceInfo.nullInfo;
	}
}
