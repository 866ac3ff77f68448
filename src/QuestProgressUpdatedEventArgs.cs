/*
 * Event arguments carrying one float progress value set at construction.
 */
using System;

public class QuestProgressUpdatedEventArgs : EventArgs
{
	public float CurrentProgress;

	public QuestProgressUpdatedEventArgs(float currentProgress)
	{
		CurrentProgress = currentProgress;
	}
}
