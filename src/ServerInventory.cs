/// <summary>
/// Inventory kept on the server side for one networked player; its hooks write the player's slots
/// into the player's networked inventory, the client's copy.
/// </summary>
public partial class ServerInventory : InventoryWrapper
{
    public NetworkedPlayer player;
    public bool flagForRefresh = false;

    public ServerInventory(NetworkedPlayer player) => this.player = player;

    public void UpdateNetworkedInventory()
    {
        foreach (NetworkInventorySlot slot in inventory)
        {
            player.networkedInventory[slot.resID] = slot;
        }
    }

    public override void OnAddedResource(int resId)
    {
        UpdateNetworkedInventory();
    }

    public override void OnRemovedResource(int resId)
    {
        player.networkedInventory.Remove(resId);
    }

    public override void RefreshUI()
    {
        UpdateNetworkedInventory();
    }
}
