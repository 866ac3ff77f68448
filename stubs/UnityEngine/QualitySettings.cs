// Stand-in for UnityEngine.QualitySettings: the values set on it are kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
