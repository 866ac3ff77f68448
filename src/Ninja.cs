/// <summary>
/// Empty class with no fields, methods or base type; it holds no state.
/// </summary>
public class Ninja
{
}
