/*
 * Narrative signals wait in a static queue shared by every receiver. QueueSignal adds entries, and
 * DequeueSignal passes the next one to the narrative manager and returns its XP. A receiver is
 * powered only through its assigned machine. Interact starts the Blink coroutine when entries are
 * waiting, and the light turns orange when the next entry's set contains "Orange".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MainReceiver : MonoBehaviour, IInteractable
{
	/// <summary>
	/// This queue is static, so every receiver reads the same entries. ClearReceivers empties both
	/// static collections.
	/// </summary>
	public static Queue<NarrativeEntryData> queuedEntries = new Queue<NarrativeEntryData>();
	public static List<MainReceiver> allReceivers = new List<MainReceiver>();
	public GenericMachineInstanceRef _myMachineRef;

	public GenericMachineInstanceRef myMachineRef => _myMachineRef;
	public string interactButtonPromptOverride => "";

	public bool interactable => isPowered;
	public bool showHudPrompt => isPowered;

	[Header("Light Objects")]
	[SerializeField] Light[] lights;
    [SerializeField] Renderer lightRenderer;
    [Space(10)]
    [SerializeField] Material lightOff;
    [SerializeField] Material lightYellow;
    [SerializeField] Material lightOrange;
    [Space(10)]
    [SerializeField] float blinkDelay;

	[Header("Audio")]
	[SerializeField] FMODAudioSource lightOnAudio;
    [SerializeField] FMODAudioSource lightOffAudio;

	public bool awaitingCompletion;
	public bool currentlyBlinking;
	
	[Header("Temp Settings")]
	[SerializeField] bool crossBiomeConnected;

	public static bool messageQueued => queuedEntries.Count > 0;

	/// <summary>
	/// This is false when no machine is assigned, and also when the machine is powered but its
	/// power is occluded.
	/// </summary>
	public bool isPowered => myMachineRef.myMachine != null && myMachineRef.myMachine.powered && !myMachineRef.myMachine.occludedPower;

	public static void ClearReceivers()
	{
		queuedEntries.Clear();
		allReceivers.Clear();
	}

	public static int DequeueSignal()
	{
		// Returns -1 when the queue is empty. Otherwise the XP is raised to the narrative minimum,
		// so an xpAmount of 3 with a minimum of 5 returns 5.
		if(queuedEntries.Count <= 0) return -1;

		NarrativeEntryData data = MainReceiver.queuedEntries.Dequeue();
		int xpAmt = Mathf.Max(data.xpAmount, NarrativeData.main.narrativeMinMaxValues.x);

		NarrativeManager.main.SetNewEntry(data);

		if(data.setsHasSignal)
		{
			NarrativeManager.main.SetIndicator("Has Signal - 1");
			NarrativeManager.main.SetIndicator("Awaiting Signal - 0");
		}
		
		return xpAmt;
	}

	public static void QueueSignal(NarrativeEntryData entry)
	{
		// If the last signal entry is unreceived, its text is put in parentheses in front of the
		// new entry's data, which changes the entry itself.
		if(!NarrativeData.main.Received(NarrativeData.main.lastSignalEntryData))
		{
			entry.data = "("+NarrativeData.main.lastSignalEntryData.data+")\n\n"+entry.data;
		}
		MainReceiver.queuedEntries.Enqueue(entry);
	}

	public void OnEnable()
	{
		allReceivers.Add(this);
	}

	public void OnDisable()
	{
		allReceivers.Remove(this);
	}

	public void Interact()
	{
		if(queuedEntries.Count <= 0)
		{
			// With nothing queued, the message shows only after a signal was flagged, and
			// otherwise nothing happens.
			if(NarrativeData.main.narrativeIndicator.value.Contains("Has Signal - 1"))	
				HUDManager.main.SetHUDText("No signals detected.");
			return;
		}
		
		StartCoroutine(Blink());
	}

	public void AssignToNewMachine(GenericMachineInstanceRef newMachineRef)
	{
		// The old machine's handler is removed first, so a replaced machine no longer calls
		// OnPoweredStateChanged here.
		if(myMachineRef.myMachine != null)
			myMachineRef.myMachine.occludedPowerChanged -= OnPoweredStateChanged;

		_myMachineRef = newMachineRef;
		myMachineRef.myMachine.occludedPowerChanged += OnPoweredStateChanged;
	}

	public IEnumerator Blink()
	{
		// The colour is chosen before the delay, so it follows the queue head at the moment the
		// blink starts.
		bool hasRisks = (MainReceiver.queuedEntries.Count > 0 && MainReceiver.queuedEntries.Peek().set.Contains("Orange"));

		currentlyBlinking = true;
		yield return new WaitForSeconds(blinkDelay);

		lightOnAudio.Play();

		if(hasRisks)
			lightRenderer.material = lightOrange;
		else
			lightRenderer.material = lightYellow;

		foreach(Light sl in lights)
		{
			sl.enabled = true;
		}
		// The lights go on for 0.25s, off for 0.25s, then on for 1s and off again.
		yield return new WaitForSeconds(0.25F);

		lightOffAudio.Play();
		lightRenderer.material = lightOff;

		foreach(Light sl in lights)
		{
			sl.enabled = false;
		}
		yield return new WaitForSeconds(0.25F);

		lightOnAudio.Play();

		if(hasRisks)
			lightRenderer.material = lightOrange;
		else
			lightRenderer.material = lightYellow;

		foreach(Light sl in lights)
		{
			sl.enabled = true;
		}
		yield return new WaitForSeconds(1);
        
		lightOffAudio.Play();
		lightRenderer.material = lightOff;
		
		foreach(Light sl in lights)
		{
			sl.enabled = false;
		}

		currentlyBlinking = false;
	}
}
