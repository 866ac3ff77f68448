// Stand-in for the package's HelperMethods: collection helpers the generators use.
using System;
using System.Collections.Generic;

namespace BELRORASpace.Generating
{
    public static class HelperMethods
    {
        public static void Do<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }
    }
}
