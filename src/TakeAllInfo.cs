using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class TakeAllInfo : NetworkActionInfo
{
	/// <summary>
	/// One request can cover several machines; an empty array names none.
	/// </summary>
	public uint[] machineIDs;
}
