/// <summary>
/// Per-instance render record: a visibility flag and the variation to draw.
/// </summary>
public struct InstanceToRenderInformation
{
    public bool isVisible;
    public VariationIndex variationIndex;
}
