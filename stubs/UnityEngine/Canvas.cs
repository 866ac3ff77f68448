// Stand-in for UnityEngine.Canvas: the root of a UI; nothing is drawn, so forcing an update has nothing to do.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }
}
