/*
 * Applies a production terminal tier on clients through SetTier, which the host action shares; ids
 * that are invalid or not production terminals are ignored.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class UpgradeProductionTerminalInfo : NetworkActionInfo
{
	public uint machineId;

	public int unlockLevel;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		GenericMachineInstanceRef machine = NetworkLibrary.GetGenericMachineInstance(machineId);
		if (machine.isValid && machine.machineType == MachineTypeEnum.ProductionTerminal)
		{
			SetTier(ref machine.Get<ProductionTerminalInstance>(), (ProductionTerminalDefinition)machine.GetBuilderInfo(), unlockLevel);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetTier(ref ProductionTerminalInstance terminal, ProductionTerminalDefinition definition, int tier)
	{
		terminal.state = tier;
		// Energy is raised to at least tier squared and capped at energyCapacity: tier 3 with
		// energy 4 gives 9 with capacity 20, or 5 with capacity 5.
		terminal.energy = Mathf.Min(definition.energyCapacity, Mathf.Max(terminal.energy, tier * tier));
	}
}
