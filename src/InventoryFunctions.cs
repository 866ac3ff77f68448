/// <summary>
/// Reports whether an inventory has any non-empty slot; a null inventory counts as having none.
/// </summary>
public class InventoryFunctions
{
    public bool HasResource(Inventory inventory)
    {
        if (inventory == null)
            return false;
        foreach (ResourceStack stack in inventory.resources)
        {
            if (!stack.isEmpty)
                return true;
        }
        return false;
    }
}
