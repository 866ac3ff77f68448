/*
 * Holds a single isSplitter flag.
 */
using System;

[Serializable]
public struct HvcConnectionState
{
    public bool isSplitter;
}
