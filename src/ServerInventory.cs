/// <summary>
/// Inventory kept on the server side for one networked player; the add and remove hooks do nothing
/// here.
/// </summary>
public partial class ServerInventory : InventoryWrapper
{
    public NetworkedPlayer player;
    public bool flagForRefresh = false;

    public ServerInventory(NetworkedPlayer player) => this.player = player;

    public void UpdateNetworkedInventory()
    {
    }

    public override void OnAddedResource(int resId)
    {
    }

    public override void OnRemovedResource(int resId)
    {
    }
}
