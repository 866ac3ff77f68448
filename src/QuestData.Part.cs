public partial class QuestData
{
	/// <summary>
	/// Derived from PlayerQuestSystem on each read; without it the quest is not started, and
	/// completion outranks being active.
	/// </summary>
	public EQuestStatus Status
	{
		get
		{
			PlayerQuestSystem questSystem = PlayerQuestSystem.Instance;
			if (questSystem == null)
				return EQuestStatus.NOT_STARTED;
			if (questSystem.Data.CompletedQuests.Contains(index))
				return EQuestStatus.COMPLETED;
			if (questSystem.Data.ActiveQuests.Contains(index))
				return EQuestStatus.PROGRESS;
			return EQuestStatus.NOT_STARTED;
		}
	}
}
