using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Network action that upgrades a production terminal.
/// </summary>
[Serializable]
public class UpgradeProductionTerminalAction : NetworkAction
{
	public UpgradeProductionTerminalInfo info;
}
