/*
 * The host accepts an explosion only when its radius lies in (0, MAX_RADIUS]; e.g. 20 passes and
 * 20.5 fails.
 */
using System;
using Mirror;

[Serializable]
public class ExplodeAction : NetworkAction
{
    public ExplodeActionInfo info;

    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return info.radius > 0f && info.radius <= ExplodeActionInfo.MAX_RADIUS;
    }
}
