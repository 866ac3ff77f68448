/*
 * Reads a cached bool from PlayerPrefs, keyed by the type's short name.
 */
using UnityEngine;

namespace Settings
{
    public static class ModSettingHelpers
    {
        public static bool TryGetCachedBoolValue<T>(out bool value)
        {
            int stored = PlayerPrefs.GetInt(typeof(T).Name, -1);
            value = stored > 0;
            // -1, the default, means not stored: returns false with value false. A stored 0 gives
            // true and false; a stored 1 gives true and true.
            return stored >= 0;
        }
    }
}
