/*
 * Container slot whose processing and accelerator flags depend on whether it is occupied and
 * active.
 */
using System;

[Serializable]
public class SlottedContainer
{
    [Serializable]
    public class SlotData
    {
        public uint localInstanceID;

        /// <summary>
        /// An id of 0 means the slot is empty.
        /// </summary>
        public bool isEmpty => localInstanceID == 0;
    }

    public SlotData data = new SlotData();
    public bool merged;
    public string mergedAction;
    public bool processing;
    public bool acceleratorTracksApplied;
    public ResourceItemStates resourceState = ResourceItemStates.Active;

    public void StartProcess()
    {
        processing = !data.isEmpty && resourceState == ResourceItemStates.Active;
    }

    public void ApplyAcceleratorTracks(bool remove)
    {
        acceleratorTracksApplied = !remove && !data.isEmpty;
    }

    public void ChangeResourceState(ResourceItemStates state)
    {
        resourceState = state;
        // Inactive stops processing, but going Active again does not restart it; StartProcess must
        // be called.
        if (state == ResourceItemStates.Inactive)
            processing = false;
    }

    public static void MergedContainerPowerAction(SlottedContainer container, string action)
    {
        container.mergedAction = action;
        // Only the exact, case-sensitive action "release" unmerges; any other action, null
        // included, merges.
        container.merged = action != "release";
    }
}
