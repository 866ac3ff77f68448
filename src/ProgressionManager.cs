/*
 * Scene singleton owning serializable progression data: upgrade levels, activated key items,
 * databank unlocks, the tech tree and HUD data. Upgrade reads fall back to defaults, while writes
 * create entries on demand; static helpers need Instance, which Awake sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProgressionManager : MonoBehaviour
{
	[Serializable]
	public class ProgressionData
	{
		public List<UpgradeInstance> UpgradeData = new List<UpgradeInstance>();
		public HashSet<int> ActivatedKeyItems = new HashSet<int>();
		public HashSet<int> UnlockedDatabankEntries = new HashSet<int>();
		public TechTreeState TechTree = new TechTreeState();
		public HUDData HUDData = new HUDData();
		public bool PlaceholdersEnabled;

		/// <summary>
		/// Databank entries, HUD data and the placeholder flag are kept as well as the tech tree.
		/// </summary>
		public void ResetDataButKeepTechTree()
		{
			UpgradeData.Clear();
			ActivatedKeyItems.Clear();
		}
	}

	public static ProgressionManager Instance;

	public ProgressionData Data = new ProgressionData();

	public void Awake()
	{
		Instance = this;
	}

	public void OnDestroy()
	{
		// Clears the static only if no newer manager has replaced it.
		if (Instance == this)
			Instance = null;
	}

	public List<UpgradeInfo> GetAllUpgradesSO()
	{
		return GameData.instance.upgrades.AllContainedSOs;
	}

	public static bool IsUpgradeAvailable(Unlock unlock)
	{
		return unlock == null || unlock.showInTechTree;
	}

	public static bool IsUpgradeMaxedOut(UpgradeInfo upgrade)
	{
		return Instance.GetUpgradeValue(upgrade) >= upgrade.MaxLevelValue;
	}

	public UpgradeInstance GetUpgradeInstance(UpgradeInfo upgrade)
	{
		// Creates and stores an entry the first time an upgrade type is asked for.
		UpgradeInstance instance = Data.UpgradeData.Find(t => t.id == upgrade.Type);
		if (instance == null)
		{
			instance = new UpgradeInstance(upgrade);
			Data.UpgradeData.Add(instance);
		}
		return instance;
	}

	public float GetUpgradeValue(UpgradeInfo upgrade)
	{
		// Unlike GetUpgradeInstance this adds nothing; a missing entry reads as DefaultValue.
		UpgradeInstance instance = Data.UpgradeData.Find(t => t.id == upgrade.Type);
		return instance != null ? instance.value : upgrade.DefaultValue;
	}

	public void IncreaseUpgradeLevel(UpgradeInfo upgrade)
	{
		UpgradeInstance instance = GetUpgradeInstance(upgrade);
		// Capped at the maximum, e.g. value 2, increment 1 and max 2.5 give 2.5; the linked tech
		// is unlocked on every call, capped or not.
		instance.value = Mathf.Min(instance.value + upgrade.LevelIncrement, upgrade.MaxLevelValue);
		Data.TechTree.UnlockTech(upgrade.linkedUnlockInstance);
	}

	public void SetUpgradeMaxLevelValue(UpgradeInfo upgrade, float value)
	{
		// Writes the value directly, with no cap.
		GetUpgradeInstance(upgrade).value = value;
	}

	public void AddScans(List<Unlock> unlocks, int count)
	{
		Data.TechTree.AddScans(unlocks, count);
	}

	public bool IsKeyItemActivated(KeyItemData item)
	{
		return Data.ActivatedKeyItems.Contains(item.UniqueId);
	}

	public void MarkItemAsActivated(KeyItemData item, bool activated)
	{
		if (activated)
			Data.ActivatedKeyItems.Add(item.UniqueId);
		else
			Data.ActivatedKeyItems.Remove(item.UniqueId);
	}

	public void Respawn()
	{
		PlayerSpawnLocationData spawnLocation = FindObjectOfType<PlayerSpawnLocationData>();
		if (spawnLocation == null)
			return;
		// Every first person controller is moved to the first spawn point found.
		foreach (PlayerFirstPersonController body in FindObjectsOfType<PlayerFirstPersonController>())
			body.transform.position = spawnLocation.transform.position;
	}
}
