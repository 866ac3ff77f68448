/// <summary>
/// Class that declares no fields, properties or methods.
/// </summary>
public class Gambler
{
}
