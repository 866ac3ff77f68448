/*
 * Unlock checks against the selectable maps: map settings unlock once more than one map is
 * unlocked, and a code counts as unlocked when an unlocked map has that name.
 */
using System.Linq;

public static class MenuProgressionLock
{
	public static bool? Unlocked_MapSettings => GameModeSetting.instance.MapsToSelectFrom.Count(map => map.IsUnlocked) > 1;

	public static bool Is_Unlocked(string code)
	{
		// Null or empty codes always count as locked.
		return !string.IsNullOrEmpty(code) && GameModeSetting.instance.MapsToSelectFrom.Exists(map => map.name == code && map.IsUnlocked);
	}
}
