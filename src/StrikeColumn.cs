using UnityEngine;
using System.Collections.Generic;
using System;
using Mirror;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Steamworks;
using MessagePack;
using UnityEngine.Rendering;
using UnityEngine.Networking;
using Unity.Burst;
using Unity.Jobs;
using Unity.Collections;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public partial class StrikeColumn
{
	public Vector3Int _topmostCoord;
	public int _bottommostCoordHeight;
	public float _strikeWeight;
	public int _strikeDistance;

	public Vector3Int topmostCoord => _topmostCoord;
	public int bottommostCoordHeight => _bottommostCoordHeight;
	public float strikeWeight => _strikeWeight;
	public int strikeDistance => _strikeDistance;

	public void CalculateWeight(float minDistance, float maxDistance)
	{
		// Distance is measured on the horizontal plane only: the column's x/z against the landmass
		// midpoint's x/y, so height never affects weight.
		Vector2 bv = new Vector2(topmostCoord.x,topmostCoord.z);
		Vector2 tv = new Vector2(World.ins.voxelLandmassStaticMid.x,World.ins.voxelLandmassStaticMid.y);
	
		// Rounded up to whole voxels, e.g. a 12.2 distance becomes 13 before weighting.
		_strikeDistance = Mathf.CeilToInt(Vector2.Distance(bv,tv));
		// Weight is 0 at or inside minDistance and 1 at or beyond maxDistance, clamped; with min
		// 10, max 50 and distance 30 it is 0.5.
		_strikeWeight = Mathf.InverseLerp(minDistance, maxDistance, _strikeDistance);
	}

	public Vector3Int CalculateLightningDamage(int strikeRadius, int strikeRange)
	{
		// A conductive hit moves the damage centre onto that voxel; strikeRadius is not used here.
		HitConductiveVoxelsAt(topmostCoord, strikeRange, out Vector3Int damageCenter);

		var hitMachinesRods = HitMachinesAt(topmostCoord, strikeRange, out bool didHitRod);

		//If we don't hit a rod, and we didn't hit a conductive voxel, proceed with normal damage
		if(!didHitRod && damageCenter == Vector3Int.zero)
		{
			damageCenter = topmostCoord;
		}

		return damageCenter;
	}

	/// <summary>
	/// Scans only the layer at center.y. When several conductive voxels lie in range, the last one
	/// found in x-then-z order wins.
	/// </summary>
	public bool HitConductiveVoxelsAt(Vector3Int center, int radius, out Vector3Int hitPosn)
	{
		hitPosn = Vector3Int.zero;
		bool conductiveVoxelWasHit = false;

		//Clamp our search to see if we hit a powerline, if any found, perform damage around the line
		for (int x = center.x - radius; x <= center.x + radius; x++)
		{
			for (int z = center.z - radius; z <= center.z + radius; z++)
			{
				if(Vector3.Distance(center, new Vector3(x,center.y,z)) > radius) continue;

				//hit this indicator
				if(MachineManager.Instance.TryGetMachineAt( new Vector3Int(x,center.y,z), out GenericMachineInstanceRef indicatorRef) && indicatorRef.GetInstance().TryGetComponent(out ILightningConductive iLightConductive))
				{
					conductiveVoxelWasHit = true;
					hitPosn = new Vector3Int(x,center.y,z);
				}
			}
		}

		return conductiveVoxelWasHit;
	}
	

	public List<GenericMachineInstanceRef> HitMachinesAt(Vector3Int center, int radius, out bool hitRod)
	{
		//Clamp our search to see if we hit a powerline, if any found, perform damage around the line
		hitRod = false;
		
		// The range query takes a squared distance, so the radius is squared once here; 40 is
		// passed through as the query's other limit.
		float distSqr = radius * radius;
		
		MachineManager.Instance.GetVoxelNodesInRangeSqr(center, distSqr, 40, out List<Vector3Int> nodesInRange);
			
		var hitMachines = new List<GenericMachineInstanceRef>();
			
		foreach(var box in nodesInRange)
		{
			var n = MachineManager.Instance.GetVoxelNode(box);

			// Nodes without an indicator are skipped before the machine is read.
			if(n.indicatorRef == null) continue;

			//hit a rod, summon our lightning immediately
			var machineRef = n.machine;
			if(machineRef.isValid)
			{
				hitMachines.Add(machineRef);
				hitRod = true;
			}
		}

		return hitMachines;
	}

	/// <summary>
	/// Returns the in-range machine whose coord is nearest center; hitPosn is the node position
	/// where it was found, which can differ from the machine's own coord.
	/// </summary>
	public bool GetClosestHitMachine(Vector3Int center, int radius, out GenericMachineInstanceRef hitLO, out bool hitRod, out Vector3Int hitPosn)
	{
		//Clamp our search to see if we hit a powerline, if any found, perform damage around the line
		hitRod = false;
		
		float distSqr = radius * radius;

		hitPosn = Vector3Int.zero;
		
		MachineManager.Instance.GetVoxelNodesInRangeSqr(center, distSqr, 40, out List<Vector3Int> nodesInRange);

		float dist = Mathf.Infinity;

		hitLO = new GenericMachineInstanceRef();

		bool hitMachine = false;
			
		foreach(var box in nodesInRange)
		{
			var n = MachineManager.Instance.GetVoxelNode(box);

			if(n.indicatorRef == null) continue;

			//hit a rod, summon our lightning immediately
			var machineRef = n.machine;
			if(machineRef.isValid)
			{
				// Strict less-than keeps the first machine found when two are equally close.
				if(Vector3.Distance(machineRef.GetGridInfo().originGridCoord, center) < dist)
				{
					dist = Vector3.Distance(machineRef.GetGridInfo().originGridCoord, center);
					hitLO = machineRef;
					hitPosn = box;
				}
				hitMachine = true;
				hitRod = true;
			}
		}
		

		return hitMachine;
	}

	/// <summary>
	/// Finds the nearest machine around the column's bottom and around its top, then damages every
	/// machine between those two points.
	/// </summary>
	public void DamageMachinesDownwards(GenericMachineInstanceRef startObj)
	{
		int strikeRadius = 40;



		// The bottom search is centred under the column's own x/z at the bottom height.
		Vector3Int columnBottom = new Vector3Int(topmostCoord.x, bottommostCoordHeight, topmostCoord.z);
		bool hitMachinesBottom = GetClosestHitMachine(columnBottom,strikeRadius, out GenericMachineInstanceRef hitLowestMachine, out bool hitRod1, out Vector3Int bottom);		
		bool hitMachines = GetClosestHitMachine(topmostCoord,strikeRadius, out GenericMachineInstanceRef hitFirstMachine, out bool hitRod2, out Vector3Int posn);


		// When the struck machine sits above the bottom height, the bottom end is replaced with
		// the top coordinate; this only has effect when hitMachinesBottom is true.
		if(startObj.GetGridInfo().originGridCoord.y > bottommostCoordHeight)
			bottom = topmostCoord;

		// Without hits, the top falls back to the column top and the bottom to the column's own
		// x/z at bottom height; 6.0 is passed as the search width.
		var machinesToDamage = MachineManager.Instance.GetMachinesDownwards(hitMachines ? posn : topmostCoord, hitMachinesBottom ? bottom : columnBottom, 6.0f);



		foreach(var machineToDamage in machinesToDamage)
		{
			// Any exception from one machine is swallowed so the remaining machines are still
			// processed.
			try
			{
				if(machineToDamage.GetInstance().TryGetComponent(out IHittable iHittable))
				{
					HitStruct hit;
					// Damage scales with strike weight: 25 at full weight, 12 at 0.5, and the int
					// cast truncates toward zero.
					hit = new HitStruct{coord = machineToDamage.GetGridInfo().originGridCoord, damage = (int)(25.0f*strikeWeight), hitForce = Vector3.zero, hitSurface = -Vector3.up};
					iHittable.Hit(hit);
					Debug.Log($"Damaging: {machineToDamage.GetInstance().name}");
					// A blowout is triggered on the starting machine's column for each machine
					// damaged, not once per strike.
					startObj.myMachine.GetComponentInParent<ColumnManager>().ColumnBlowout();
				}
			}
			catch(Exception e)
			{

			}
		}
	}
}
