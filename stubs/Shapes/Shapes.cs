// Stand-in for the Shapes drawing library's namespace: the game imports it, and calls nothing in it.
namespace Shapes
{
    static class Shapes
    {
    }
}
