/// <summary>
/// Empty class that declares no fields or members.
/// </summary>
public class Tank
{
}
