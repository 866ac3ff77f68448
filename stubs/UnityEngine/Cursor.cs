// Stand-in for UnityEngine.Cursor: the lock state set on it is kept.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }
}
