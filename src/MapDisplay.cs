/// <summary>
/// Keeps the most recent map cut box passed to UpdateMapCut.
/// </summary>
public class MapDisplay
{
    public MapBox3D lastMapCut;

    public void UpdateMapCut(MapBox3D box)
    {
        lastMapCut = box;
    }
}
