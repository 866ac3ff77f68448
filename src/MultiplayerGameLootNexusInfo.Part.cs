public partial class MultiplayerGameLootNexusInfo
{
    /// <summary>
    /// A plain integer with no logic here; it defaults to zero.
    /// </summary>
    public int Signature;
}
