/*
 * Pairs an FMOD event with legacy AudioClips: the base type wraps one clip, and the variants
 * subclass overrides the accessors to draw from a list instead.
 */
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayableAudioClip {

	[System.Obsolete]
	[SerializeField] public AudioClip _audioClip;

	public EventReference eventReference;

	public virtual int numClips {
		get {
			return 1;
		}
	}

	public virtual AudioClip audioClip {
		get {
			return _audioClip;
		}
	}

	public virtual List<AudioClip> audioClips {
		get {
			// Builds a new one-item list on every access.
			return new() {
				_audioClip
			};
		}
	}
}

[System.Serializable]
public class PlayableAudioClipVariants : PlayableAudioClip {
	[System.Obsolete]
	[SerializeField] public List<AudioClip> _audioClips = new();

	public override int numClips {
		get {
			return _audioClips.Count;
		}
	}

	public override AudioClip audioClip {
		get {
			// The int overload of Random.Range excludes its maximum, so any index from 0 to
			// Count-1 can be picked; the list must not be empty.
			return _audioClips[Random.Range(0, numClips)];
		}
	}

	public override List<AudioClip> audioClips {
		get {
			return _audioClips;
		}
	}

}
