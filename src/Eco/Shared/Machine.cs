/*
 * Groups two enums in a static class: size tiers, and builder info kinds with NoBuilder meaning
 * none.
 */
namespace Eco.Shared
{
    public static class Machine
    {
        public enum SizeType
        {
            Small,
            Medium,
            Large
        }

        public enum BuilderInfoType
        {
            Opaque,
            Transparent,
            Grid,
            NoBuilder
        }
    }
}
