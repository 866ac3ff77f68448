/*
 * Quest asset holding its requirements and live progress; SetProgress clamps the count and
 * notifies listeners, and quests chain through PreviousQuest IDs.
 */
using System;
using UnityEngine;

public partial class QuestData : UniqueIdScriptableObject
{
	[Serializable]
	public struct QuestReference
	{
		public int ID;

		/// <summary>
		/// IDs of zero or below mean no link.
		/// </summary>
		public bool IsNone => ID <= 0;
	}

	[Serializable]
	public class Semantics
	{
		public string name;
		public string category;
		public string desc;
	}

	public string category;
	public string description;
	public int requiredAmount = 1;
	public QuestReference PreviousQuest;
	public QuestStatusAction.ClientAuthQuests[] clientAuthQuests = new QuestStatusAction.ClientAuthQuests[0];

	/// <summary>
	/// Runtime only, left out of Unity serialization.
	/// </summary>
	[NonSerialized]
	public int currentAmount;

	public event EventHandler<QuestProgressUpdatedEventArgs> onQuestProgressUpdated;

	public int index => UniqueId;

	/// <summary>
	/// First quest naming this one as its predecessor, or null.
	/// </summary>
	public QuestData nextQuest => GameData.instance.quests.AllContainedSOs.Find(q => q.PreviousQuest.ID == UniqueId);

	public string DebugSemantics => JsonUtility.ToJson(new Semantics { name = name, category = category, desc = description });

	public float GetProgress()
	{
		// A non-positive requirement counts as done; e.g. 3 of 4 gives 0.75.
		return requiredAmount <= 0 ? 1f : Mathf.Clamp01((float)currentAmount / requiredAmount);
	}

	public void SetProgress(int amount)
	{
		// E.g. amount 7 with requiredAmount 5 stores 5, and the event reports 1.
		currentAmount = Mathf.Clamp(amount, 0, Mathf.Max(requiredAmount, 0));
		onQuestProgressUpdated?.Invoke(this, new QuestProgressUpdatedEventArgs(GetProgress()));
	}

	public string Localize()
	{
		return string.IsNullOrEmpty(description) ? name : description;
	}
}
