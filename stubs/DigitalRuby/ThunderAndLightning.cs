// Stand-in for the DigitalRuby.ThunderAndLightning namespace: the game imports it, and calls nothing in it.
namespace DigitalRuby.ThunderAndLightning
{
    static class ThunderAndLightning
    {
    }
}
