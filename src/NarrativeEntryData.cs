/*
 * Scriptable narrative entry with XP, switch, tag, signal-flag and data fields, plus an enum of
 * speaker kinds.
 */
using UnityEngine;

public class NarrativeEntryData : UniqueIdScriptableObject
{
	public int xpAmount;
	public string _switchID;
	public string LinkedNarrativeTags;
	public bool setsHasSignal;
	public string data;
	public string set;

	public enum Speaker
	{
		Default,
		System,
		Sparks,
		SparksRadio,
		Paladin,
		Cutscene,
		Unknown,
		TapwireA,
		TapwireB,
		Environment,
		Cutscene2,
		PaladinTapwirePlayback,
		SparksTapwirePlayback,
		Mirage,
		MirageRadio
	}
}
