/*
 * Network action for using a main receiver; the host accepts it only when a receiver with the
 * given machine id exists and is interactable.
 */
using System;
using Mirror;

[Serializable]
public class MainReceiverAction : NetworkAction
{
    public MainReceiverInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        MainReceiver receiver = info.FindReceiver();
        return receiver != null && receiver.interactable;
    }
}
