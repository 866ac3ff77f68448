/// <summary>
/// Quest states in order: not started, in progress, completed.
/// </summary>
public enum EQuestStatus
{
	NOT_STARTED,
	PROGRESS,
	COMPLETED
}
