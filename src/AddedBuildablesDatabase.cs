/*
 * Component holding whichever BuilderInfo entry was last passed to SelectBuildableEntry.
 */
using UnityEngine;

public class AddedBuildablesDatabase : MonoBehaviour
{
    public BuilderInfo selectedEntry;

    public void SelectBuildableEntry(BuilderInfo entry)
    {
        selectedEntry = entry;
    }
}
