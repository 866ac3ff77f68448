/*
 * Upgrade asset with level values, a cost step and a resource; linkedUnlockInstance searches every
 * unlock by ID on each access and returns null when none matches.
 */
using UnityEngine;

public class UpgradeInfo : UniqueIdScriptableObject
{
	public int Type;
	public float DefaultValue;
	public float LevelIncrement;
	public float MaxLevelValue;
	public int CostIncrement;
	public ResourceInfo ResourceType;
	public int linkedUnlockId;

	public Unlock linkedUnlockInstance => GameData.instance.unlocks.AllContainedSOs.Find(u => u.UniqueId == linkedUnlockId);

	public void IncreaseLevel()
	{
		ProgressionManager.Instance.IncreaseUpgradeLevel(this);
	}
}
