/// <summary>
/// Offers a single visuals update frequency, EveryFrame.
/// </summary>
public enum VisualsUpdateFrequency
{
    EveryFrame
}
