/*
 * Declares an empty sealed settings type with no state or behavior.
 */
namespace Settings
{
    public sealed class DarkModeToggleSetting
    {
    }
}
