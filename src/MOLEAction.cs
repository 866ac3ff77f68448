/*
 * Network action that the host accepts only if its shape validates. On acceptance, the sender's
 * display name is stored as the instigator.
 */
using System;
using Mirror;

[Serializable]
public class MOLEAction : NetworkAction
{
    public MOLEActionInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        if (!info.ValidateMOLEShape())
            return false;
        info.instigatingPlayerNetworkID = sender.GetDisplayName();
        return true;
    }
}
