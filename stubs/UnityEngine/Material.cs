// Stand-in for UnityEngine.Material: a shader material asset.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
