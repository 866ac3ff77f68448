/*
 * Collects hints as title-colon-text strings; e.g. RegisterHint("A", "b") stores "A: b".
 */
using System.Collections.Generic;

public static class LuaUICanvasManager
{
    public static readonly List<string> hints = new List<string>();

    public static void RegisterHint(string title, string text)
    {
        hints.Add(title + ": " + text);
    }
}
