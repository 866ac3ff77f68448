/*
 * Holds a serializable integer priority that GetPrio returns unchanged.
 */
using System;

[Serializable]
public class MotherBrainConfig
{
    public enum MotherBrainSortType
    {
        Normalized
    }

    public int priority;

    public int GetPrio => priority;
}
