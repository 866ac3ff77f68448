/*
 * Drives every memory tree together once per update. UpdateAll resets the per-type core counts,
 * sends all trees' pending cores to ready clients in one unreliable message about every five
 * seconds, and then runs the update job for all used indices and waits for it to finish.
 * BatchBuildCores applies a received batch of cores to the matching active trees.
 */
using UnityEngine;
using UnityEngine.Assertions;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using Unity.Burst.Intrinsics;
using Unity.Jobs;
using UnityEngine.Rendering;

public partial class MemoryTreeMachineList : MachineInstanceList<MemoryTreeInstance, MemoryTreeDefinition>
{
	public float networkBatchTimer;
	public Dictionary<ResearchCoreDefinition.CoreType, int> coreTypeCounts;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ValidatePlace(Vector3Int place, List<MemoryTreeInstance.PendingCore> buildList)
	{
		for (int i = buildList.Count - 1; i >= 0; i--)
		{
			if (buildList[i].place == place)
				return false;
		}

		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
	{
		if (coreTypeCounts == null)
			coreTypeCounts = new();
		else
			coreTypeCounts.Clear();

		if (allUsedIndices.Count != 0)
		{
			if (networkBatchTimer > 0f)
				networkBatchTimer -= Time.deltaTime;
			else
			{
				// The buffer holds ChecksPerTree entries per tree, e.g. 3 trees give 3 ×
				// ChecksPerTree, and each tree's whole pendingCores array is copied, including
				// slots past pendingCoreCount.
				MemoryTreeInstance.PendingCore[] allCores = new MemoryTreeInstance.PendingCore[allUsedIndices.Count * ChecksPerTree];
				int currentIndex = 0;

				for (int i = 0; i < allUsedIndices.Count; i++)
				{
					int index = allUsedIndices[i];
					ref MemoryTreeInstance memoryTreeMachineRef = ref myArray[index];

					Array.Copy(memoryTreeMachineRef.pendingCores, 0, allCores, currentIndex, memoryTreeMachineRef.pendingCores.Length);
					currentIndex += memoryTreeMachineRef.pendingCores.Length;
				}

				NetworkServer.SendToReady<MemoryTreeBatchMessage>(new MemoryTreeBatchMessage { pendingCores = allCores }, Channels.Unreliable);
				// While the timer is positive it only counts down by frame time, so one batch goes
				// out per five seconds.
				networkBatchTimer = 5f;
			}
		}

		if (Application.isPlaying && GameData.HasLoaded && allUsedIndices.Count > 0)
		{
			BurstMemoryTreeIndexThenExecuteUpdateJob job = new ()
			{
				FrameId = Time.frameCount,
				ForceUpdate = true,
				Machines = myArray,
				DT = Time.deltaTime
			};

			// The job is completed right after scheduling, so every instance in myArray is updated
			// before UpdateAll returns.
			JobHandle = job.Schedule(allUsedIndices.Count, JobBatchSize);
			JobHandle.Complete();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void BatchBuildCores(MemoryTreeInstance.PendingCore[] cores)
	{
		// The core effect timer is reset on each active tree's definition, even on trees with no
		// core in the batch.
		for (int i = 0; i < currentlyActiveList.Count; i++)
		{
			MemoryTreeInstance machine = currentlyActiveList[i];
			MemoryTreeDefinition def = machine.myDef;
			def.coreEffectTimer = def.coreEffectDuration;
			def.coreEffectSinceLastBuild = Time.time;

			for (int j = 0; j < cores.Length; j++)
			{
				if (machine.CoreId == cores[j].memoryTreeId)
				{
					// Each tree takes at most one core per call: after the first match it is
					// flagged as destructed, removed from the active list, and the index steps
					// back so the next tree is not skipped.
					def.AddCore(cores[j], machine);

					if (machine.DoesInstanceHaveGameObjRef)
					{
						def.UpdateTotalEffect(machine);
						def.ScheduleUpdate();
					}

					machine.Destructed = true;
					// The copy above is not the tree in its list, so the flag is written there too.
					def.machineList.RunFunctionOnAllActive((ref MemoryTreeInstance tree) => tree.Destructed |= tree.CoreId == machine.CoreId);
					currentlyActiveList.RemoveAt(i);
					i--;
					break;
				}
			}
		}
	}
}
