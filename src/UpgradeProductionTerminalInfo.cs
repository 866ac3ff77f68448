using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UpgradeProductionTerminalInfo : NetworkActionInfo
{
	public uint machineId;

	/// <summary>
	/// Unlock level the terminal is raised to.
	/// </summary>
	public int unlockLevel;
}
