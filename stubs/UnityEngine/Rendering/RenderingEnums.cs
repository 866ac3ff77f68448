// Stand-in for the UnityEngine.Rendering enums the callers set on renderers and meshes.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }

    public enum IndexFormat
    {
        UInt16 = 0,
        UInt32 = 1
    }
}
