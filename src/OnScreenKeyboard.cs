/*
 * Static on-screen keyboard entry point that never opens a keyboard: Show, IsShowing and
 * EntryCompleted report false and GetText yields an empty string.
 */
using System.Runtime.CompilerServices;
using TMPro;

public class OnScreenKeyboard
{
    public const int MAX_LENGTH = 80;
    public static TMP_InputField cachedInputField;
    public static bool showingKeyboard = false;

    public static bool Show(TMP_InputField cachedInputField_)
    {
        return false;
    }

    public void OnKeyboardDismissed(bool result)
    {
    }

    public static bool IsShowing()
    {
        return false;
    }

    public static bool EntryCompleted()
    {
        return false;
    }

    public static string GetText()
    {
        return "";
    }
}
