/*
 * Lazily yields every component of type T on the object and then on each ancestor in turn, nearest
 * first, which also works for interface types.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ComponentExtensions
{
    public static IEnumerable<T> GetAllInterfaceInParents<T>(this Component component)
    {
        for (Transform current = component.transform; current != null; current = current.parent)
        {
            foreach (T found in current.GetComponents<T>())
            {
                yield return found;
            }
        }
    }
}
