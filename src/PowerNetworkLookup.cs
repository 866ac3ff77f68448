using System.Collections.Generic;

public class PowerNetworkLookup
{
    public readonly List<PowerNetwork> networks = new List<PowerNetwork>();

    public int GetIndex(PowerNetwork network)
    {
        return networks.IndexOf(network);
    }

    public PowerNetwork Get(int index)
    {
        return index >= 0 && index < networks.Count ? networks[index] : null;
    }
}
