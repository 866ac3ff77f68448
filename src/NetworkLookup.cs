/// <summary>
/// Process-wide holder for the power network lookup and the network a player last requested.
/// </summary>
public class NetworkLookup
{
    public static NetworkLookup singleton = new NetworkLookup();

    public PowerNetworkLookup powerNetworkLookup = new PowerNetworkLookup();
    public PowerNetwork referencedPowerNetwork;
}
