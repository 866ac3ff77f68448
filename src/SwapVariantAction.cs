/*
 * Host validation and undo for a machine variant swap. The sender needs interaction permission,
 * and the builder must allow variant changes. The requested index must also lie within
 * numVariations and be available.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class SwapVariantAction : NetworkAction
{
	public SwapVariantInfo info;

	public int variantIndex;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(info.machineID);
		if (!sender.identity.Server_HasPermissionsToInteractWith(machine))
		{
			return false;
		}
		BuilderInfo builderInfo = machine.GetBuilderInfo();
		if (!builderInfo.CanChangeVariant(machine) || info.variantIndex < 0 || info.variantIndex >= builderInfo.numVariations || !builderInfo.IsVariantAvailable(info.variantIndex))
		{
			return false;
		}
		// On acceptance, the machine's current variation is stored in this action's own
		// variantIndex, separate from info.variantIndex, so Undo can put it back.
		variantIndex = machine.GetGridInfo().variationIndex;
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Undo()
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(info.machineID);
		if (machine.isValid)
		{
			machine.GetBuilderInfo().ChangeVariant(machine, variantIndex);
		}
	}
}
