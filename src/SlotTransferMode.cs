/// <summary>
/// Ways an item moves between slots, from a whole stack to cancelling the transfer.
/// </summary>
public enum SlotTransferMode
{
    WholeStack,
    HalfStack,
    Single,
    SetFromRecipe,
    ConsumeFromMachine,
    CancelTransfer
}
