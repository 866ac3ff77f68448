using System;
using FMODUnity;
using UnityEngine;
using Extensions;
using FMOD.Studio;
using NaughtyAttributes;
using UnityEngine.Serialization;

[Serializable]
public struct FMODAudioSource
{
	[SerializeField]
	public EventReference eventReference;

	[NonSerialized]
	public bool hasPosition;

	[NonSerialized]
	public Vector3 position;

	[NonSerialized]
	public bool hasTransform;

	[FormerlySerializedAs("playbackPosition")]
	[SerializeField]
	public Transform worldPosition;

	[SerializeField]
	public bool randomizePitch;

	[SerializeField, ShowIf(nameof(randomizePitch)), AllowNesting]
	public float pitchRandomRange;

	[SerializeField, ShowIf(nameof(randomizePitch)), AllowNesting]
	public float playDelay;

	[SerializeField]
	[HideInInspector]
	public EventInstance eventInstance;

	[SerializeField]
	public EventDescription eventDescription;

	[SerializeField]
	public bool eventIs3D;

	public bool _isPlaying;

	public bool IsPlaying
	{
		get
		{
			if (!FMODIsPlaying)
				_isPlaying = false;

			return _isPlaying;
		}
	}

	public bool FMODIsPlaying
	{
		get
		{
			if (IsNull)
			{
				return false;
			}

			eventInstance.getPlaybackState(out var state);
			return !(state == PLAYBACK_STATE.STOPPING || state == PLAYBACK_STATE.STOPPED);
		}
	}

	public bool IsNull
	{
		get
		{
			return !eventInstance.isValid();
		}
	}

	public bool Mute
	{
		get
		{
			if (IsNull)
			{
				return false;
			}

			eventInstance.getVolume(out var value);
			return value == 0;
		}
		set
		{
			if (IsNull)
			{
				return;
			}

			eventInstance.setVolume(value ? 0 : 1);
		}
	}

	public bool Is3D
	{
		get
		{
			eventInstance.getDescription(out var value);
			value.is3D(out var result3D);

			return result3D;
		}
	}

	public float MaxDistance
	{
		get
		{
			eventInstance.getDescription(out var description);

			description.getMinMaxDistance(out var min, out var max);

			return max;
		}
	}

	public float Volume
	{
		get
		{
			if (IsNull)
			{
				return 0;
			}

			eventInstance.getVolume(out var value);
			return value;
		}
		set
		{
			if (IsNull)
			{
				return;
			}

			eventInstance.setVolume(value);
		}
	}

	public float Pitch
	{
		get
		{
			eventInstance.getPitch(out var pitch);
			return pitch;
		}
		set
		{
			if (FMODIsPlaying)
			{
				eventInstance.setPitch(value);
			}
		}
	}

	public bool IsOneShot
	{
		get
		{
			eventInstance.getVolume(out var volume);
			eventInstance.getPlaybackState(out var playbackState);

			eventInstance.getProperty(EVENT_PROPERTY.CHANNELPRIORITY, out var priority);

			return playbackState != PLAYBACK_STATE.STOPPED && playbackState != PLAYBACK_STATE.STOPPING && playbackState != PLAYBACK_STATE.SUSTAINING 
			                                               && playbackState != PLAYBACK_STATE.STARTING && !Player.instance.djManager.IsOn && priority < 200 && volume > 0;
		}
	}

	public bool Init(ref EventInstance newInstance)
	{
		if (!newInstance.isValid())
		{
			try
			{
				newInstance = FMODUnity.RuntimeManager.CreateInstance(eventReference);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}

		return newInstance.isValid();
	}

	public bool Init()
	{
		if (IsNull)
		{
			_isPlaying = false;
			try
			{
				eventInstance = FMODUnity.RuntimeManager.CreateInstance(eventReference);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}

			eventDescription = RuntimeManager.GetEventDescription(eventReference);
			eventDescription.is3D(out eventIs3D);
		}

		return !IsNull;
	}

	/// <summary>
	///     Sets new position.
	///     This effectively overrides <see cref="worldPosition" />.
	/// </summary>
	public void SetPosition(Vector3 position)
	{
		hasPosition = true;
		this.position = position;
		Update3DParameters();
	}

	public void Update3DParameters()
	{
		if (IsNull)
		{
			return;
		}
				
		if (eventIs3D)
		{
			var position = hasPosition ? this.position :
				hasTransform ? worldPosition.position : Vector3.zero;

			eventInstance.set3DAttributes((position + RuntimeManager.SoundCenterInWorldPosition).To3DAttributes());
		}
	}

	public void PlayRandomClip(bool releaseOnEnd = true)
	{
		if (!FMODIsPlaying && Init())
		{
			eventInstance.setParameterByName("RandomClip", UnityEngine.Random.Range(0f, 99f));

			_isPlaying = true;

			Update3DParameters();

			try
			{
				eventInstance.start();
				#if !UNITY_EDITOR
				if (releaseOnEnd) AudioManager.instance.ReleaseOnStop(eventInstance);
				#endif
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

	public void Play()
	{
		if (!FMODIsPlaying && Init())
		{
			_isPlaying = true;
			Update3DParameters();
			try
			{
				eventInstance.start();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

	public void PlayAtRandomStart()
	{
		if (!FMODIsPlaying && Init())
		{
			if (eventInstance.getDescription(out var description) == FMOD.RESULT.OK && description.getLength(out var length) == FMOD.RESULT.OK)
			{
				eventInstance.setTimelinePosition(UnityEngine.Random.Range(0, length));
			}

			Play();
		}
	}

	public void PlayAtPosition(Vector3 position)
	{
		SetPosition(position);
		Play();
	}

	public void PlayNewInstanceAtPosition(ref EventInstance newInstance, Vector3 position)
	{
		if (Init(ref newInstance))
		{
			newInstance.set3DAttributes(position.To3DAttributes());
			newInstance.start();
			#if !UNITY_EDITOR
			AudioManager.instance.ReleaseOnStop(newInstance);
			#endif
		}
	}

	public void Stop(STOP_MODE stopMode = STOP_MODE.IMMEDIATE)
	{
		if (FMODIsPlaying)
		{
			_isPlaying = false;
			try
			{
				eventInstance.stop(stopMode);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

	public static bool DestroyInstance(ref EventInstance instToClear, STOP_MODE stopMode = STOP_MODE.IMMEDIATE)
	{
		if (instToClear.isValid())
		{
			try
			{
				#if UNITY_EDITOR
				instToClear.stop(stopMode);
				instToClear.release();
				#else
				AudioManager.instance.ReleaseOnStop(instToClear, stopMode);
				#endif
				instToClear = new EventInstance();

				return true;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}

		return false;
	}

	public void Destroy(STOP_MODE stopMode = STOP_MODE.IMMEDIATE)
	{
		if (DestroyInstance(ref eventInstance, stopMode))
		{
			eventReference = new EventReference();
			_isPlaying = false;
		}
	}

	public EventInstance GetInstance()
	{
		return Init() ? eventInstance : new EventInstance();
	}
}
