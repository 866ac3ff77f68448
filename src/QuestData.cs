using UnityEngine;

public class QuestData : ScriptableObject
{
}
