/*
 * Partial audio manager that caches the audio defines and builds the clip lookup in Initialize,
 * releases FMOD event instances, and plays Unity clips as one-shots on the attached AudioSource.
 */
using FMOD.Studio;

public partial class AudioManager {

	public void Initialize() {
		_audioDefines = audioDefines;
		CompileAudioClipLookup();
	}

	public void ReleaseOnStop(EventInstance eventInstance) {
		eventInstance.release();
	}

	public void ReleaseOnStop(EventInstance eventInstance, STOP_MODE stopMode) {
		eventInstance.stop(stopMode);
		eventInstance.release();
	}

	public void PlayClip2D(UnityEngine.AudioClip clip, float volume, float pitch, float delay) {
		UnityEngine.AudioSource source = GetComponent<UnityEngine.AudioSource>();
		if (clip != null && source != null && volume > 0f)
			source.PlayOneShot(clip);
	}

	public void PlayClipWorldPitched(UnityEngine.AudioClip clip, UnityEngine.Vector3 position, float pitch, float volume, float delay) {
		// Position is not used here; the clip plays through PlayClip2D on this object's
		// AudioSource.
		PlayClip2D(clip, volume, pitch, delay);
	}
}
