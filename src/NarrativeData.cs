/*
 * Global narrative progress: received entries, the latest signal entry, indicator strings and a
 * value range that defaults to 0 to 100.
 */
using System.Collections.Generic;
using UnityEngine;

public class NarrativeData
{
    public class NarrativeIndicator
    {
        public List<string> value = new List<string>();
    }

    public static NarrativeData main = new NarrativeData();

    public Vector2Int narrativeMinMaxValues = new Vector2Int(0, 100);
    public NarrativeEntryData lastSignalEntryData;
    public NarrativeIndicator narrativeIndicator = new NarrativeIndicator();
    public readonly HashSet<NarrativeEntryData> receivedEntries = new HashSet<NarrativeEntryData>();

    /// <summary>
    /// A null entry counts as already received.
    /// </summary>
    public bool Received(NarrativeEntryData entry)
    {
        return entry == null || receivedEntries.Contains(entry);
    }
}
