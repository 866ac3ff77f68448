/// <summary>
/// Holds the NUM_PLANT_TYPES constant, which is set to 16.
/// </summary>
public static class GpuiGrassModifier
{
    public const int NUM_PLANT_TYPES = 16;
}
