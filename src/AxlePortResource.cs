using System;

/// <summary>
/// Serializable axle port settings: the port type and a length.
/// </summary>
[Serializable]
public struct AxlePortResource
{
    public int length;
    public AxlePortType type;
}
