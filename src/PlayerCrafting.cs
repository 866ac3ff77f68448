using System.Collections.Generic;
using UnityEngine;

public class PlayerCrafting : MonoBehaviour
{
    public List<NetworkInventorySlot> fabricationGrid = new List<NetworkInventorySlot>();
}
