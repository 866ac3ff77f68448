// Stand-in for UnityEngine.CanvasGroup: keeps the alpha and input flags of a UI subtree.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float opacity = 1f;

        public float alpha
        {
            get => opacity;
            set => opacity = Mathf.Clamp01(value);
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}
