/// <summary>
/// Hides a vertical belt's renderer for stage values from 90.5 up to, but not including, 270.5.
/// </summary>
public static class Machine_Vertical_Belt
{
    public static bool IsVerticalRendererDisabled(float stage)
    {
        return stage >= 90.5f && stage < 270.5f;
    }
}
