using System.Collections.Generic;
using UnityEngine;

public class PlayerNetwork : MonoBehaviour
{
    public static PlayerNetwork localPlayer;

    public int numPowerMachineCallouts = 4;
    public PowerNetwork[] receievedPowerNetworks = new PowerNetwork[0];
    public int powerNetworkLookupKey = -1;
    public int streamedCallouts;

    public void Awake()
    {
        localPlayer = this;
    }

    public void OnDestroy()
    {
        if (localPlayer == this)
            localPlayer = null;
    }

    public void CmdRequestPowerNetworkLookupKey(int networkIndex)
    {
        powerNetworkLookupKey = networkIndex;
        NetworkLookup.singleton.referencedPowerNetwork = NetworkLookup.singleton.powerNetworkLookup.Get(networkIndex);
    }

    public void CmdReleasePowerNetworkLookupKey()
    {
        powerNetworkLookupKey = -1;
    }

    public void CmdRequestOwnPowerInfoUpdate()
    {
        List<PowerNetwork> networks = NetworkLookup.singleton.powerNetworkLookup.networks;
        receievedPowerNetworks = new PowerNetwork[networks.Count];
        for (int i = 0; i < networks.Count; i++)
        {
            receievedPowerNetworks[i] = new PowerNetwork();
            receievedPowerNetworks[i].AssignInfoFrom(networks[i]);
        }
    }

    public void CmdStreamPowerNetworkStatistics(int numCallouts)
    {
        streamedCallouts = numCallouts;
    }
}
