using UnityEngine;

/// <summary>
/// Port index and world position; NullPort marks the absence of a port with index -1.
/// </summary>
public struct AxlePort
{
    public static readonly AxlePort NullPort = new AxlePort { portArrayIndex = -1 };

    public int portArrayIndex;
    public Vector3 worldPosition;
}
