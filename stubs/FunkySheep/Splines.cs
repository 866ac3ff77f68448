// Stand-in for the FunkySheep.Splines namespace: the game imports it, and calls nothing in it.
namespace FunkySheep.Splines
{
    static class Splines
    {
    }
}
