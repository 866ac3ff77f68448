// Stand-in for Voxeland5.OneTimeChunkShaderOverride: redraws every voxel chunk once with a plain shader; counts the overrides started.
namespace Voxeland5
{
    public static class OneTimeChunkShaderOverride
    {
        public static int overridesStarted { get; private set; }

        public static void StartOverride()
        {
            overridesStarted++;
        }
    }
}
