/// <summary>
/// Parses a six-part, colon-separated path that starts with "Machine" into 1-based codes. The first
/// letter of the second part gives ratio ('I' is 1), the rest of that part gives the builder group,
/// and the third part gives the size. "Machine:JGrid:Large:a:b:c" gives ratio 2, group 3 and size
/// 3; an unknown name returns false.
/// </summary>
public static class VariantHelper
{
    static readonly string[] sizeNames = { "Small", "Medium", "Large" };
    static readonly string[] builderTypeNames = { "Opaque", "Transparent", "Grid", "NoBuilder" };

    public static bool TryParseMachineHierarchyPath(string hierarchyPath, out int group, out int size, out int ratio)
    {
        group = size = ratio = 0;
        string[] split = hierarchyPath.Split(':');
        if (split.Length != 6 || split[0] != "Machine" || split[1].Length < 2)
            return false;
        size = System.Array.IndexOf(sizeNames, split[2]) + 1;
        group = System.Array.IndexOf(builderTypeNames, split[1].Substring(1)) + 1;
        ratio = split[1][0] - 'I' + 1;
        return size > 0 && group > 0 && ratio > 0;
    }
}
