using UnityEngine;

public class UpgradeInfo : UniqueIdScriptableObject
{
	public int Type;
	public float DefaultValue;
	public float LevelIncrement;
	public float MaxLevelValue;
	public int CostIncrement;
	public ResourceInfo ResourceType;
}
