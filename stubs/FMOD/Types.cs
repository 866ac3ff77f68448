// Stand-in for FMOD's plain types: stop modes, callbacks, event properties, parameter ids, 3D attributes and the Sound handle.
using System;

namespace FMOD
{
    /// <summary>
    /// Sound holds no handle here, and PARAMETER_ID keeps only data1 where FMOD also has data2.
    /// </summary>
    public struct Sound
    {
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum EVENT_PROPERTY
    {
        CHANNELPRIORITY
    }

    [Flags]
    public enum EVENT_CALLBACK_TYPE : uint
    {
        CREATED = 0x00000001,
        DESTROYED = 0x00000002,
        STARTED = 0x00000040,
        STOPPED = 0x00000100,
        ALL = 0xFFFFFFFF
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr _event, IntPtr parameters);

    public struct PARAMETER_ID
    {
        public uint data1;
    }

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
        public PARAMETER_ID id;
    }
}
