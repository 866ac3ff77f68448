/*
 * Maps every resource's UniqueId to its name followed by " Conveyor", built once when the class
 * initializes.
 */
using System.Collections.Generic;
using System.Linq;

public static class Conveyor_Line
{
    public static readonly Dictionary<int, string> RESOURCE_PREFAB_PATHS = GameData.instance.resources.AllContainedSOs.ToDictionary(resource => resource.UniqueId, resource => resource.name + " Conveyor");
}
