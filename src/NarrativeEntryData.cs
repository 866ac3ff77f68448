using UnityEngine;

public class NarrativeEntryData : ScriptableObject
{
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
