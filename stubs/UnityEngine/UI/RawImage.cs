// Stand-in for UnityEngine.UI.RawImage: a UI picture of a texture; callers only name it.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
    }
}
