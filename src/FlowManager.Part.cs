/*
 * Part of FlowManager holding beta save and mod constants, multiplayer and sound-source
 * references, and a coroutine. The coroutine applies game-mode settings to machines and resources,
 * waits for the machine manager, then loads saved machines when a save exists.
 */
using System.Collections;
using UnityEngine;

public partial class FlowManager
{
	public const int PublicBetaMinSaveVer = SaveState.SaveStateVersion;
	public const bool PublicBetaModRequirement = true;

	public MultiplayerManager _multiplayerManager;

	public GameObject CatSounds;
	public GameObject VoiceSounds;
	public FMODAudioSource[] CatSoundSources = new FMODAudioSource[2];
	public FMODAudioSource[] VoiceSoundSources = new FMODAudioSource[2];

	public IEnumerator InitializeInventoryAndPrebuiltMachines(bool hasSaveFile)
	{
		GameModeSetting.ApplyModeToMachines();
		GameModeSetting.ApplyModeToResources();
		// Yields until MachineManager.Instance exists, so LoadAll never runs against a null
		// manager.
		while (MachineManager.Instance == null)
			yield return null;

		if (hasSaveFile)
			MachineManager.Instance.LoadAll(_saveToLoad);
	}
}
