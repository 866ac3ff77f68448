public partial class MachineFMODSource
{
    /// <summary>
    /// Explicit conversion to an FMODAudioSource that copies the event and position and marks the
    /// result as positioned.
    /// </summary>
    public static explicit operator FMODAudioSource(MachineFMODSource source)
    {
        return new FMODAudioSource { eventReference = source.eventReference, position = source.position, hasPosition = true };
    }
}
