public partial class HighVoltageCableDefinition
{
    /// <summary>
    /// Hides the base visualsPrefab behind a cast, which throws InvalidCastException if the base
    /// prefab is of another type.
    /// </summary>
    public new HighVoltageCableVisuals visualsPrefab => (HighVoltageCableVisuals)base.visualsPrefab;
}
