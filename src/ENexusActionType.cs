/// <summary>
/// Implicitly numbered 0–3 in declaration order, so reordering the members changes their values.
/// </summary>
public enum ENexusActionType : int
{
    SetTeam,
    SetDisplayName,
    SpawnPoints,
    SetIsUsedForGames
}
