/*
 * Serializable pair of a resource ID and a float position value.
 */
using System;

[Serializable]
public struct ResTransportData
{
    public int resId;
    public float pos;
}
