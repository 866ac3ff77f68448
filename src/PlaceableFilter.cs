/*
 * Decides which place types are allowed by checking them against a block set.
 */
using System.Collections.Generic;

public class PlaceableFilter
{
    public readonly HashSet<ushort> blockedTypes = new HashSet<ushort>();

    public bool GetAllowed(ushort placeType)
    {
        // Type 0 is never allowed; any other type is allowed unless it is in blockedTypes.
        return placeType != 0 && !blockedTypes.Contains(placeType);
    }
}
