// Stand-in for UnityEngine.HumanBodyBones: the humanoid bone ids.
namespace UnityEngine
{
    public enum HumanBodyBones
    {
        LeftUpperLeg = 1,
        RightUpperLeg = 2
    }
}
