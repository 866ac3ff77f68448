/// <summary>
/// Defines a single named variation index, None, equal to -1.
/// </summary>
public enum VariationIndex
{
    None = -1
}
