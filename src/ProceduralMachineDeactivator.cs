/// <summary>
/// Single shared instance carrying an integer ID field that starts at 1.
/// </summary>
public class ProceduralMachineDeactivator
{
    public static readonly ProceduralMachineDeactivator Singleton = new ProceduralMachineDeactivator();

    public int deactivatorID = 1;
}
