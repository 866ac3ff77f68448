// Stand-in for UnityEngine.TextMesh: a 3D text component that keeps the text set on it; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
