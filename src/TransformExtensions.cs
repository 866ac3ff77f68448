/*
 * Extension that checks a transform and then each of its ancestors for a component of type T,
 * returning the nearest match or false.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static bool TryGetComponentRecursive<T>(this Transform transform, out T component) where T : Component
    {
        for (Transform current = transform; current != null; current = current.parent)
        {
            component = current.GetComponent<T>();
            if (component != null)
                return true;
        }
        component = null;
        return false;
    }
}
