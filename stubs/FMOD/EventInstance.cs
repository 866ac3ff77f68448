// Stand-in for FMOD.Studio.EventInstance: a handle on a sound event that keeps its parameters and its playing and paused state.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public struct EventInstance
    {
        sealed class State
        {
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            public PLAYBACK_STATE playback = PLAYBACK_STATE.STOPPED;
            public bool paused;
        }

        readonly State state;

        EventInstance(State state)
        {
            this.state = state;
        }

        internal static EventInstance Create() => new EventInstance(new State());

        public RESULT start()
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.playback = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
        {
            playbackState = state?.playback ?? PLAYBACK_STATE.STOPPED;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.paused = paused;
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            return state.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_EVENT_NOTFOUND;
        }
    }
}
