/*
 * Remove-mode terrain tool that, while in use, voxelcasts along its aim and fills a progress
 * meter. Each time the meter reaches 1, it resets and sends a cube MOLE action sized by the
 * current dimensions; releasing the tool also resets progress.
 */
using System;
using UnityEngine;

[Serializable]
public class TunnelMode : TerrainManipulatorMode
{
    public override int numTargetVoxels => _currentDimensions.x * _currentDimensions.y * _currentDimensions.z;

    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Remove;

    public override void OnUse(bool isShooting, TerrainManipulator parentObj)
    {
    }

    public override void OnStopUsing()
    {
        _currentProgress = 0f;
    }

    public override void OnTurnOff()
    {
    }

    public override void OnTurnOn()
    {
    }

    public override void Refresh(bool isUsing, bool isOn)
    {
        if (!isUsing || !Voxelcast(aimingTransform.position, aimingTransform.forward, out Vector3 hitPos, out Vector3 normalDir))
            return;
        // Progress grows by deltaTime over currentDigDuration, so with 0.5 s it fires after 0.5 s
        // of hits; frames without a hit pause the meter rather than reset it.
        _currentProgress += Time.deltaTime / currentDigDuration;
        if (_currentProgress < 1f)
            return;
        _currentProgress = 0f;
        // Offsets half a unit against normalDir. intMax = intMin + size - 1 keeps the box
        // inclusive, so size (3,3,3) spans three cells per axis.
        Vector3 centerPt = hitPos - normalDir * 0.5f;
        Vector3Int intMin = World.WorldToCell(centerPt - (Vector3)_currentDimensions * 0.5f);
        NetworkLibrary.NetworkAction(new MOLEAction { info = new MOLEActionInfo { type = type, shape = MOLEActionInfo.Shape.Cube, currentSize = _currentDimensions.x, centerPt = centerPt, intMin = intMin, intMax = intMin + _currentDimensions - Vector3Int.one } });
    }
}
