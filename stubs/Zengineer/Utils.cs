// Stand-in for the Zengineer RFLib utilities namespace: the game imports it, and calls nothing in it.
namespace Zengineer.RFLib.Utils
{
    static class Utils
    {
    }
}
