/*
 * Applies the chosen variant on clients by calling ChangeVariant with variantIndex; ids that do
 * not resolve to a valid machine are skipped.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class SwapVariantInfo : NetworkActionInfo
{
	public uint machineID;

	public int variantIndex;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineID);
		if (machine.isValid)
		{
			machine.GetBuilderInfo().ChangeVariant(machine, variantIndex);
		}
	}
}
