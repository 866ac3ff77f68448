// Stand-in for UnityEngine.TouchScreenKeyboard: an on-screen keyboard holding its text; no keyboard is shown, so it is done at once.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1
    }

    public class TouchScreenKeyboard
    {
        TouchScreenKeyboard(string text)
        {
            this.text = text;
        }

        public string text { get; set; }

        public bool active => false;

        public bool done => true;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder = "") => new TouchScreenKeyboard(text);
    }
}
