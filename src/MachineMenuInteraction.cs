using UnityEngine;

public class MachineMenuInteraction : MonoBehaviour
{
}
