/*
 * Map asset with a display name, a settings image, loading prompts, and unlock and alien-life
 * flags.
 */
using UnityEngine;

public partial class LevelDefinition : ScriptableObject
{
	public string[] loadingScreenPrompts;

	public string DisplayName;
	public Sprite MapImageSettingsScreen;
	public bool IsUnlocked;
	public bool IsAlienLife;
}
