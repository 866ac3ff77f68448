// Stand-in for the RFLib namespace: the game imports it, and calls nothing in it.
namespace RFLib
{
    static class Utils
    {
    }
}
