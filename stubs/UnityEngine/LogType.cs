// Stand-in for UnityEngine.LogType: the kind of a logged message.
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Log = 3,
    }
}
