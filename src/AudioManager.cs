/*
 * Plays game sounds through FMOD and keeps a name-to-clip table built by reflection over the
 * AudioDefines asset. Awake compiles that table, Update pushes a save-game flag into a global FMOD
 * parameter whenever it changes, and static helpers fire one-shot events, optionally also through
 * a legacy AudioSource.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using AudioSettings = Platform.Settings.AudioSettings;
using Steamworks;
using Unity.Mathematics;
using FMODUnity;
using FMOD.Studio;

public partial class AudioManager : MonoBehaviour {

	public const string PARAM_RESCUED_PALADIN = "parameter:/PALADIN Rescue Status";
	[SerializeField] public AudioDefines _audioDefines;

	public Dictionary<string, PlayableAudioClip> propertyToAudioClip;

	public bool _previousDidMeetPaladin = false;

	/// <summary>
	/// Searches the scene on every access instead of caching, and yields null when no AudioManager
	/// exists.
	/// </summary>
	public static AudioManager instance {
		get {
			return FindObjectOfType<AudioManager>();
		}
	}

	public AudioDefines audioDefines {
		get {
			_audioDefines ??= Resources.Load<AudioDefines>("Audio Defines");
			return _audioDefines;
		}
	}

	public void Awake() {
		CompileAudioClipLookup();
	}

	public void Update() {
		bool didMeetPaladin = TechData.SaveData.didMeetPaladin;
		// Only changes are sent. The cached flag starts false, so a save whose flag is still false
		// pushes nothing; when the flag becomes true the parameter is set to 0, and to 1 if it
		// turns false again.
		if(_previousDidMeetPaladin != didMeetPaladin) {
			SetGlobalAudioParameter(PARAM_RESCUED_PALADIN, didMeetPaladin ? 0 : 1);
			_previousDidMeetPaladin = didMeetPaladin;
		}
	}

	public static void TryPlayOneShot(PlayableAudioClip playableAudioClip) {
		RuntimeManager.PlayOneShot(playableAudioClip.eventReference);
		// The legacy path needs an AudioManager with an AudioSource in the scene, because it goes
		// through the scene search in instance.
		if (AudioSettings.enableLegacyClipPlayback)
			instance.GetComponent<AudioSource>().PlayOneShot(playableAudioClip.audioClip);
	}

	public static void TryPlayOneShot(EventReference eventReference, Vector3 position = default(Vector3)) {
		RuntimeManager.PlayOneShot(eventReference, position);
	}

	public void PlayCipherScan(bool found) {
		TryPlayOneShot(found ? audioDefines.cipherScanFound : audioDefines.cipherScanEmpty);
	}

	public void PlayOneShotpAtPos(string s, Vector3 position) {
		RuntimeManager.PlayOneShot(s, position);
	}

	public static void SetGlobalAudioParameter(string parameterName, float value) {
		RuntimeManager.StudioSystem.setParameterByName(parameterName, value);
	}

	public void CompileAudioClipLookup() {
		// Initialize the dictionary if it has not already been initialized
		propertyToAudioClip ??= new();

		// Reads the serialized field directly rather than the audioDefines property, so the field
		// must be assigned before Awake runs.
		List<string> fieldNames = _audioDefines.GetAllAudioClipFieldNames();

		foreach (string fieldName in fieldNames) {
			FieldInfo fieldInfo = _audioDefines.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

			PlayableAudioClip audioClip = fieldInfo.GetValue(_audioDefines) as PlayableAudioClip;
			// Drops the first character, so "_buildClick" becomes "buildClick"; fields that are
			// not clips store null.
			propertyToAudioClip[fieldInfo.Name.Substring(1)] = audioClip;
		}
	}

	public PlayableAudioClip GetAudioClip(string s) {
		// Throws KeyNotFoundException for a name not in the table.
		return propertyToAudioClip[s];
	}
}
