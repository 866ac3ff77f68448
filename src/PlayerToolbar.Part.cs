public partial class PlayerToolbar
{
    public void SetFromPlayer()
    {
        InventoryWrapper inventory = Player.instance.networkedPlayer.serverInventory;
        for (int i = 0; i < slotResIds.Count; i++)
        {
            if (slotResIds[i] >= 0 && inventory.GetResourceAmount(slotResIds[i]) <= 0)
            {
                slotResIds[i] = -1;
            }
        }
    }
}
