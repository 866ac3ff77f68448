// Stand-in for Steamworks.Result: the outcome code of a Steam call.
namespace Steamworks
{
    public enum Result
    {
        OK = 1,
    }
}
