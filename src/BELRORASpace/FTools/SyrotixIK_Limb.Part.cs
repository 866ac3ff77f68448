/*
 * Maps start, middle and end to bones 1 to 3; setting end writes index 3, or index 2 for short
 * arrays.
 */
namespace BELRORASpace.FTools
{
    public partial class SyrotixIK_Limb
    {
        public override IKBone start { get { return GetBone(1); } }

        public override IKBone middle { get { return GetBone(2); } }

        public override IKBone end { get { return GetBone(3); } set { IKBones[IKBones.Length > 3 ? 3 : 2] = value; } }
    }
}
