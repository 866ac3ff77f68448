/// <summary>
/// Global per-frame counters held in a mutable struct; change them through the field, because edits
/// to a copy are lost.
/// </summary>
public static class SharedDataRuleset
{
    public struct PerFrameData
    {
        public int stepsMultiThreaded;
    }

    public static PerFrameData GlobalPerFrameData;
}
