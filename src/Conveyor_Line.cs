using System.Collections.Generic;

public static class Conveyor_Line
{
    public static readonly Dictionary<int, string> RESOURCE_PREFAB_PATHS = new Dictionary<int, string>();
}
