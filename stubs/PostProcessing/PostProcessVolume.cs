// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessVolume and PostProcessLayer: the volume keeps its profile, the camera layer is plain.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        PostProcessProfile instanceProfile;

        public PostProcessProfile profile
        {
            get => instanceProfile ??= new PostProcessProfile();
            set => instanceProfile = value;
        }
    }

    public class PostProcessLayer : MonoBehaviour
    {
    }
}
