/// <summary>
/// Bit flags for placement checks. ALL and DEFAULT set bits 0–9 (1023), STRUCTURE_DEFAULT clears
/// the voxel and water bits, and WATER_PLACEABLE clears only water.
/// </summary>
public enum CheckOptions : int
{
    None = 0,
    CheckVoxels = 1 << 0,
    CheckWater = 1 << 1,
    CheckProtected = 1 << 2,
    CheckOthersClearance = 1 << 3,
    CheckObstruction = 1 << 4,
    CheckPlayer = 1 << 5,
    CheckPersonalClearance = 1 << 6,
    CheckCoordOutOfBounds = 1 << 7,
    CheckBuildableSurface = 1 << 8,
    CheckOtherMachines = 1 << 9,
    ALL = 1023,
    DEFAULT = 1023,
    STRUCTURE_DEFAULT = 1023 & ~(1 << 0) & ~(1 << 1),
    WATER_PLACEABLE = 1023 & ~(1 << 1)
}
