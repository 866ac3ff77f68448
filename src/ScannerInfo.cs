/// <summary>
/// Scanner equipment with a maximum distance and three ScannableData references named for scan
/// outcomes.
/// </summary>
public class ScannerInfo : EquippableResourceInfo
{
    public float maxDistance;
    public ScannableData scanned;
    public ScannableData unscanned;
    public ScannableData nothing;
}
