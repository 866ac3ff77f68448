// Stand-in for FMOD.RESULT: the status code every FMOD call returns.
namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_EVENT_NOTFOUND
    }
}
