using System.Collections.Generic;
using UnityEngine;

public class PlayerQuestSystem : MonoBehaviour
{
    public List<QuestData> activeQuests = new List<QuestData>();

    public bool HasQuests()
    {
        return activeQuests.Count > 0;
    }
}
