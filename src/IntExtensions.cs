/// <summary>
/// Modulo that wraps negatives into range: (-1).Mod(5) gives 4, not -1.
/// </summary>
public static class IntExtensions
{
    public static int Mod(this int value, int modulus)
    {
        int result = value % modulus;
        return result < 0 ? result + modulus : result;
    }
}
