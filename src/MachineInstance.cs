/// <summary>
/// DerefDef returns the given reference itself.
/// </summary>
public static class MachineInstance
{
    public static T DerefDef<T>(T reference) where T : class
    {
        return reference;
    }
}
