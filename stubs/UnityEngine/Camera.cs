// Stand-in for UnityEngine.Camera: a camera component; main is the first active one, and nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
    }
}
