using System.Collections.Generic;

public static class DataHelper<T> where T : class
{
    public static void ClearArray(List<T> list)
    {
        // Removes null entries in place. A null list is left untouched.
        list?.RemoveAll(item => item == null);
    }
}
