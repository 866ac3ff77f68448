public partial class ThirdPersonDisplayAnimator
{
    /// <summary>
    /// Number of shields; DisableShields sets it back to zero.
    /// </summary>
    public int shieldCount;

    public void DisableShields()
    {
        shieldCount = 0;
    }
}
