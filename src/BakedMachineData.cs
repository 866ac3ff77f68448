using System;

/// <summary>
/// Serializable class with no fields of its own.
/// </summary>
[Serializable]
public class BakedMachineData
{
}
