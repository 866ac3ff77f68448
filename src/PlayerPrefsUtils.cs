/*
 * PlayerPrefs wrappers that skip writes for null or empty keys, return the default for them, and
 * read enum settings by option name.
 */
using System;
using UnityEngine;

public static class PlayerPrefsUtils
{
	public static void TrySetInt(string key, int value)
	{
		if (!string.IsNullOrEmpty(key))
			PlayerPrefs.SetInt(key, value);
	}

	public static void TrySetFloat(string key, float value)
	{
		if (!string.IsNullOrEmpty(key))
			PlayerPrefs.SetFloat(key, value);
	}

	public static int SafeGetInt(string key, int defaultValue = 0)
	{
		return string.IsNullOrEmpty(key) ? defaultValue : PlayerPrefs.GetInt(key, defaultValue);
	}

	public static T GetVariantSetting<T>(SettingsOptions option) where T : struct, Enum
	{
		// Key is the option's enum name, and the stored int is cast to T; a missing key reads 0,
		// giving T's zero value.
		return (T)Enum.ToObject(typeof(T), SafeGetInt(option.ToString()));
	}
}
