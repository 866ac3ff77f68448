// Stand-in for UnityEngine.Input and KeyCode: keys and mouse buttons that the host or a test presses and releases.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace = 8,
        Space = 32,
        A = 97,
        B = 98,
        P = 112,
        S = 115,
        V = 118,
        W = 119,
        AltGr = 313
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        static readonly Dictionary<int, int> mouseButtons = new Dictionary<int, int>();

        public static void SetKey(KeyCode key, bool down) => Set(keys, key, down);

        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out int frame) && frame == Time.frameCount;

        public static void SetMouseButton(int button, bool down) => Set(mouseButtons, button, down);

        public static bool GetMouseButtonDown(int button) => mouseButtons.TryGetValue(button, out int frame) && frame == Time.frameCount;

        static void Set<T>(Dictionary<T, int> pressedAt, T code, bool down)
        {
            if (!down)
            {
                pressedAt.Remove(code);
            }
            else if (!pressedAt.ContainsKey(code))
            {
                // A press counts from the next frame, and repeats before a release are ignored;
                // presses come from callers, not from devices.
                pressedAt[code] = Time.frameCount + 1;
            }
        }
    }
}
