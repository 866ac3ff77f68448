/*
 * Component that links a scene object to a narrative entry.
 */
using UnityEngine;

public class NarrativeObject : MonoBehaviour
{
	public NarrativeEntryData _narrativeEntryData;
}
