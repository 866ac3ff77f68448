// Stand-in for FMOD.Studio.System: the studio system that keeps the global parameters.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public sealed class System
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            // Any name is stored and OK returned here, unlike FMOD, which rejects parameters its
            // loaded banks don't define.
            parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value) => parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_EVENT_NOTFOUND;
    }
}
