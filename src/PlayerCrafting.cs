using System.Collections.Generic;
using UnityEngine;

public class PlayerCrafting : MonoBehaviour
{
    public List<NetworkInventorySlot> fabricationGrid = new List<NetworkInventorySlot>();
    public InventoryWrapper.Category displayedCategory = InventoryWrapper.Category.PlayerInventory;
    public GameObject fabricationSlotGrid;
    public GameObject baseCraftingGrid;
}
