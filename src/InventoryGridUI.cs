using UnityEngine;

public class InventoryGridUI : MonoBehaviour
{
}
