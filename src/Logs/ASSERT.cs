/*
 * Declares an empty static ASSERT class in the Logs namespace.
 */
namespace Logs
{
    public static class ASSERT
    {
    }
}
