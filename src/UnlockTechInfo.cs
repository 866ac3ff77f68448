using System;
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UnlockTechInfo : NetworkActionInfo
{
	public int unlockID;

	/// <summary>
	/// Whether the unlock should draw power.
	/// </summary>
	public bool drawPower;
}
