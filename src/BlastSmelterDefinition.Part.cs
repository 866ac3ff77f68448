using System;

public partial class BlastSmelterDefinition
{
    /// <summary>
    /// NonSerialized, so runtime visual state is never saved with the definition.
    /// </summary>
    [NonSerialized] public BlastSmelterVisStateData customUpdateSavedData;
}
