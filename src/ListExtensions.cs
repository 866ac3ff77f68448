/*
 * Generic list helpers for resizing one list to another's length, copying element by element,
 * range-checking an index and running an action over any sequence.
 */
using System;
using System.Collections.Generic;

public static class ListExtensions
{
    public static void MatchListSize<T>(this List<T> list, List<T> other)
    {
        // Trims the tail, then pads with default(T); e.g. 5 against 3 drops 2 items, and 1 against
        // 3 adds 2 defaults.
        if (list.Count > other.Count)
            list.RemoveRange(other.Count, list.Count - other.Count);
        while (list.Count < other.Count)
            list.Add(default);
    }

    public static void CopyToList<T>(this List<T> source, ref List<T> destination)
    {
        // Resizing first keeps every indexed write below in range.
        destination.MatchListSize(source);
        for (int i = 0; i < source.Count; i++)
            destination[i] = source[i];
    }

    public static bool HasIndex<T>(this IList<T> list, int index)
    {
        // A null list reports no valid index.
        return list != null && index >= 0 && index < list.Count;
    }

    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
            action(item);
    }
}
