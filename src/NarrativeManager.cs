/// <summary>
/// Records narrative progress in NarrativeData.main. A new entry joins the received set and becomes
/// the last signal entry. An indicator replaces earlier ones sharing its part before the last " -
/// ", so "Beacon - 2" removes "Beacon" and "Beacon - 1".
/// </summary>
public class NarrativeManager
{
    public static NarrativeManager main = new NarrativeManager();

    public void SetNewEntry(NarrativeEntryData entry)
    {
        NarrativeData data = NarrativeData.main;
        data.receivedEntries.Add(entry);
        data.lastSignalEntryData = entry;
    }

    public void SetIndicator(string indicator)
    {
        int split = indicator.LastIndexOf(" - ");
        string name = split < 0 ? indicator : indicator.Substring(0, split);
        NarrativeData.main.narrativeIndicator.value.RemoveAll(existing => existing == name || existing.StartsWith(name + " - "));
        NarrativeData.main.narrativeIndicator.value.Add(indicator);
    }
}
