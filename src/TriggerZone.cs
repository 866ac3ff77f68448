using UnityEngine;

public class TriggerZone : MonoBehaviour
{
}
