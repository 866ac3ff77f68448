/*
 * Pairs an action type with its info type.
 */
using System;

public partial class NetworkAttr
{
    public NetworkAttr(Type action, Type info)
    {
        this.action = action;
        this.info = info;
    }
}
