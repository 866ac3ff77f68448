/// <summary>
/// Holds a one-value functionality enum and a class that pairs that type with static and non-moving
/// flags, both true by default.
/// </summary>
public static class GPUI_DataStructs
{
    public enum GPUInstancerFunctionalityType
    {
        TransformOnly
    }

    public class GPUInstancerFunctionality
    {
        public GPUInstancerFunctionalityType type;
        public bool instancesAreStatic = true;
        public bool doesNotMove = true;

        public GPUInstancerFunctionality(GPUInstancerFunctionalityType type)
        {
            this.type = type;
        }
    }
}
