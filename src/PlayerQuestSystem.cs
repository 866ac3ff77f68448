/*
 * Tracks the player's active and completed quests and saves their ids in Data. Quests start only
 * once and never after completion; progress adds to each active quest's amount, and completing a
 * quest moves its id to the completed set and starts its next quest. The shared Instance is set on
 * Awake and cleared on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerQuestSystem : MonoBehaviour
{
	[Serializable]
	public class QuestSaveData
	{
		public HashSet<int> ActiveQuests = new HashSet<int>();
		public HashSet<int> CompletedQuests = new HashSet<int>();
		public int PulsesScanned;
		/// <summary>
		/// Fixed at four entries, each starting at 0.
		/// </summary>
		public int[] CitadelPulseInterfacesWireBaysState = new int[4];
	}

	public static PlayerQuestSystem Instance;

	public List<QuestData> activeQuests = new List<QuestData>();
	public QuestSaveData Data = new QuestSaveData();

	public Dictionary<int, QuestData> QuestDictionary
	{
		get
		{
			// Rebuilt on each access; when two quests share an index, the later one wins.
			Dictionary<int, QuestData> quests = new Dictionary<int, QuestData>();
			foreach (QuestData quest in GameData.instance.quests.AllContainedSOs)
				quests[quest.index] = quest;
			return quests;
		}
	}

	public bool HasQuests()
	{
		return activeQuests.Count > 0;
	}

	public void Awake()
	{
		Instance = this;
	}

	public void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void StartQuest(QuestData quest)
	{
		// Skips null, already active and already completed quests, so a finished chain cannot
		// restart.
		if (quest == null || activeQuests.Contains(quest) || Data.CompletedQuests.Contains(quest.index))
			return;
		// Progress is reset to zero each time the quest is started.
		quest.currentAmount = 0;
		activeQuests.Add(quest);
		Data.ActiveQuests.Add(quest.index);
	}

	public void AddQuestsRange(int[] questIds, int startIndex, int count)
	{
		// Fetched once before the loop, because each access rebuilds the dictionary.
		Dictionary<int, QuestData> quests = QuestDictionary;
		// Clamped to the array: with five ids, start 3 and count 4, only indices 3 and 4 are used.
		for (int i = Math.Max(startIndex, 0); i < questIds.Length && i < startIndex + count; i++)
		{
			if (quests.TryGetValue(questIds[i], out QuestData quest))
				StartQuest(quest);
		}
	}

	public void AddProgress(QuestData quest, int amount)
	{
		if (!activeQuests.Contains(quest))
			return;
		quest.SetProgress(quest.currentAmount + amount);
		// Completion needs progress of at least 1; CompleteQuest may then start the next quest.
		if (quest.GetProgress() >= 1f)
			CompleteQuest(quest);
	}

	public void AddProgress(QuestStatusAction.ClientAuthQuests act)
	{
		// Loops over a copy because completing a quest changes activeQuests.
		foreach (QuestData quest in activeQuests.ToArray())
		{
			if (Array.IndexOf(quest.clientAuthQuests, act) >= 0)
				AddProgress(quest, 1);
		}
	}

	public void CompleteQuest(QuestData quest)
	{
		activeQuests.Remove(quest);
		Data.ActiveQuests.Remove(quest.index);
		Data.CompletedQuests.Add(quest.index);
		// StartQuest ignores a null next quest, so the last quest in a chain ends it.
		StartQuest(quest.nextQuest);
	}
}
