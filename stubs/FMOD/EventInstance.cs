// Stand-in for FMOD.Studio.EventInstance: a handle on a sound event that keeps its parameters, volume, pitch, position and its playing and paused state.
using System.Collections.Generic;

namespace FMOD.Studio
{
    /// <summary>
    /// Only records state and plays nothing: start goes straight to PLAYING with no STARTING phase,
    /// and the stored callback is never invoked, whereas FMOD reports events through it.
    /// </summary>
    public struct EventInstance
    {
        sealed class State
        {
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            public PLAYBACK_STATE playback = PLAYBACK_STATE.STOPPED;
            public bool paused;
            public bool released;
            public bool releaseOnStop;
            public float volume = 1f;
            public float pitch = 1f;
            public ATTRIBUTES_3D attributes;
            public EventDescription description;
            public EVENT_CALLBACK callback;
        }

        readonly State state;

        EventInstance(State state)
        {
            this.state = state;
        }

        internal static EventInstance Create(EventDescription description) => new EventInstance(new State { description = description });

        public bool isValid() => state != null && !state.released;

        public RESULT start()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.playback = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored and the state becomes STOPPED at once, unlike FMOD, where
        /// ALLOWFADEOUT passes through STOPPING first.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.playback = PLAYBACK_STATE.STOPPED;
            state.released = state.releaseOnStop;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.releaseOnStop = true;
            state.released = state.playback == PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
        {
            playbackState = isValid() ? state.playback : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setPaused(bool paused)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.paused = paused;
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.parameters[name] = value;
            return RESULT.OK;
        }

        /// <summary>
        /// A parameter never set here gives ERR_EVENT_NOTFOUND, where FMOD returns the event's
        /// default for an existing parameter.
        /// </summary>
        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            return state.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_EVENT_NOTFOUND;
        }

        public RESULT getVolume(out float volume)
        {
            volume = isValid() ? state.volume : 0f;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setVolume(float volume)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT getPitch(out float pitch)
        {
            pitch = isValid() ? state.pitch : 0f;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setPitch(float pitch)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.pitch = pitch;
            return RESULT.OK;
        }

        /// <summary>
        /// The position is dropped and getProperty always reports 0.
        /// </summary>
        public RESULT setTimelinePosition(int position)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.attributes = attributes;
            return RESULT.OK;
        }

        public RESULT getProperty(EVENT_PROPERTY index, out float value)
        {
            value = 0f;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = isValid() ? state.description : default;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask = EVENT_CALLBACK_TYPE.ALL)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.callback = callback;
            return RESULT.OK;
        }
    }
}
