using UnityEngine;

public class LevelDefinition : ScriptableObject
{
	public string[] loadingScreenPrompts;
}
