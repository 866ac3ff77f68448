/*
 * Static holders for two graphics setting assets: a float chromatic aberration value and a
 * depth-of-field toggle that defaults to on.
 */
using UnityEngine;

public static class GraphicsOptions
{
	public static ChromaticAberrationSetting ChromaticAberration;

	public static DepthOfFieldSetting DepthOfField;

	public class ChromaticAberrationSetting : ScriptableObject
	{
		public float value;
	}

	public class DepthOfFieldSetting : ScriptableObject
	{
		public bool active = true;
	}
}
