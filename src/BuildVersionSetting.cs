using UnityEngine;

/// <summary>
/// Asset flag saying whether this build allows achievements.
/// </summary>
public class BuildVersionSetting : ScriptableObject
{
	public bool allowAchievements;

	public bool AllowsAchievements()
	{
		return allowAchievements;
	}
}
