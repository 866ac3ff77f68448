// Stand-in for the RFLib.Mathematics namespace: the game imports it, and calls nothing in it.
namespace RFLib.Mathematics
{
    static class Functions
    {
    }
}
