using System.Collections.Generic;

public static class ListExtensions
{
    public static bool HasIndex<T>(this IList<T> list, int index)
    {
        return list != null && index >= 0 && index < list.Count;
    }
}
