/// <summary>
/// Addressable group indices 0–7; COUNT (8) equals the number of entries before it.
/// </summary>
public enum AddressableIndex : int
{
    BootMainMenu = 0,
    CoreGameplay = 1,
    BiomeRiver = 2,
    BiomeDesert = 3,
    TestLevels = 4,
    CustomMapVoid = 5,
    CustomMapUnderhall = 6,
    CustomLaserMall = 7,
    COUNT = 8
}
