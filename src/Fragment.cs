/*
 * Records every fragment ID scanned so far in one static set and reports whether a scan added any
 * new ones.
 */
using System.Collections.Generic;

public static class Fragment
{
    public static readonly HashSet<string> scannedFragments = new HashSet<string>();

    public static bool TryScanFragment(PropStreaming.InstanceLookup lookup)
    {
        bool scannedNew = false;
        if (lookup.fragments == null)
            return false;
        foreach (string fragment in lookup.fragments)
            scannedNew |= scannedFragments.Add(fragment);
        return scannedNew;
    }
}
