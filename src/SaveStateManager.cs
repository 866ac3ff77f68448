/*
 * Process-wide list of machine references; the readonly field keeps this one list, though its
 * contents can change.
 */
using System.Collections.Generic;

public static class SaveStateManager
{
    public static readonly List<GenericMachineInstanceRef> luaAccessableBuildings = new List<GenericMachineInstanceRef>();
}
