/// <summary>
/// Port kinds: Direct, which default open ports use, or Closed.
/// </summary>
public enum AxlePortType
{
    Direct,
    Closed
}
