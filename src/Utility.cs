/*
 * Turns a KeyCode into its enum name, for example "Space".
 */
using UnityEngine;

public static class Utility
{
	public static string GetRawCode(KeyCode key)
	{
		return key.ToString();
	}
}
