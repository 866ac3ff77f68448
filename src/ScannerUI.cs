/*
 * Records found fragment ids in arrival order, duplicates included; the dig path records them the
 * same way.
 */
using System.Collections.Generic;

public class ScannerUI
{
    public readonly List<string> foundFragments = new List<string>();

    public void FragmentFound(string fragmentId)
    {
        foundFragments.Add(fragmentId);
    }

    public void FragmentFoundDig(string fragmentId)
    {
        FragmentFound(fragmentId);
    }
}
