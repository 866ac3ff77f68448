/// <summary>
/// Shared constants: a sentinel slot index, and room capped at one stack's maximum.
/// </summary>
public static class AssemblerResourceSlot
{
    public const int TO_BE_BUILT_SLOT = -2;
    public const int MAX_ROOM_LEFT = ResourceStack.MAX_ITEMS_IN_STACK;
}
