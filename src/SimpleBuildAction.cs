using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Simple build request; the shared build behaviour comes from BuildMachineAction.
/// </summary>
public class SimpleBuildAction : BuildMachineAction
{
	public SimpleBuildInfo info;
}
