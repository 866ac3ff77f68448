using UnityEngine;

public class PlayerQuestSystem : MonoBehaviour
{
}
