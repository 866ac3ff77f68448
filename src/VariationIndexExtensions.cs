/// <summary>
/// Declares an empty static class named for VariationIndex extensions.
/// </summary>
public static class VariationIndexExtensions
{
}
