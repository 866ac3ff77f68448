using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class TerrainManipulatorMode
{
    // interface/common needs:
    public float _currentProgress;
    [SerializeField]
    public Transform _aimingTransform;
    [SerializeField]
    public Transform _aimTarget;
    public int range = 10;
    public Vector3Int _currentDimensions = new(1,1,1);
    public List<DimensionOption> dimensionsOptions;
    public float basePerVoxelActionDuration = 0.01f;
    [Range(1.5f, 4f)]
    public float logarithmicReductionBase = 2.5f;
    public int totalVoxelHardness = 250;
    public int totalVoxelIntegrity = 5000;
    public float gearSpeedMultiplier = 1f;
    public float gearIdleSpeed = 0.8f;
    public float gearInUseSpeed = 8f;
    public float gearDestroyingRockSpeed = 3.5f;
    public float gearBaseAcceleration = 4f;
    public float gearBaseDeceleration = 5f;
	public Vector3 aimCenterPt;


    public abstract int numTargetVoxels { get; }
    /// <summary>
    /// Invoked on calling <see cref="TerrainManipulator.UseManipulator(bool)"/> when not already using the manipulator.
    /// </summary>
    /// <param name="isShooting">True if not already using the manipulator.</param>
    public abstract void OnUse(bool isShooting, TerrainManipulator parentObj);
    /// <summary>
    /// Invoked on calling <see cref="TerrainManipulator.EndUseManipulator()"/> only when manipulator is in use.
    /// </summary>
    public abstract void OnStopUsing();
    public abstract void OnTurnOff();
    public abstract void OnTurnOn();
    public abstract TerrainManipulator.Mode type { get; }
    /// <summary>
    /// Always invoked during the Refresh Stage of <see cref="TerrainManipulator.Update"/>
    /// </summary>
    /// <param name="isUsing">Whether the player is trying to use the Manipulator</param>
    /// <param name="isOn">Whether the Manipulator is powered on</param>
    public abstract void Refresh(bool isUsing, bool isOn);

    public float currentProgress => _currentProgress;
    public Transform aimingTransform => _aimingTransform;
    public Transform aimTarget => _aimTarget;
    public Vector3Int currentDimensions => _currentDimensions;

    public virtual bool affectingVoxelsInProgress => false;

    [Serializable]
	public class DimensionOption
	{
		public Vector3Int dimensions;
		public NamedSprite namedSprite;
	}

    [Serializable]
    public class LockPlaneConfiguration
    {
        public Vector3 normal;
        public Vector3 up;
        public bool exists = false;
    }

    /// <summary>
    /// Resets every setting to its field default, but only when progress is nonzero. A fresh mode
    /// at 0 progress keeps its serialized values.
    /// </summary>
    public virtual void Setup()
    {
        // this is dirty, but i dont know C# well enough to do it better:
        if (_currentProgress != 0)
        {
            _currentProgress = 0;
            _aimingTransform = GameContext.instance.aimingTransform;
            _aimTarget = GameContext.instance.aimTarget;
            range = 10;
            _currentDimensions = new(1,1,1);
            dimensionsOptions ??= new List<DimensionOption>();
            basePerVoxelActionDuration = 0.01f;
            logarithmicReductionBase = 2.5f;
            totalVoxelHardness = 250;
            totalVoxelIntegrity = 5000;
            gearSpeedMultiplier = 1f;
            gearIdleSpeed = 0.8f;
            gearInUseSpeed = 8f;
            gearDestroyingRockSpeed = 3.5f;
            gearBaseAcceleration = 4f;
            gearBaseDeceleration = 5f;

        }
    }

    ///<summary>
    ///Add the ability in subclasses to lock the current dimensions by providing the name of the size configuration
    ///</summary>
    public virtual void SetCurrentDimensions(Vector3Int newDimensions)
    {
        DimensionOption foundOption = dimensionsOptions.Find((option) => option.dimensions == newDimensions);
        // Dimensions with no named option pass their ToString form. That name only matches if some
        // option is named that way; otherwise the string overload logs a warning and leaves the
        // dimensions unchanged.
        SetCurrentDimensions(foundOption != null ? foundOption.namedSprite.itemName : newDimensions.ToString());
    }

    ///<summary>
    ///Add the ability in subclasses to lock the current dimensions by providing the name of the size configuration
    ///</summary>
    public virtual void SetCurrentDimensions(string name)
    {
        // Unknown names leave the current dimensions as they were.
        Vector3Int newDimensions;

        DimensionOption foundOption = dimensionsOptions.Find((option) => option.namedSprite.itemName == name);
        if (foundOption != null)
        {
            newDimensions = foundOption.dimensions;
        }
        else
        {
            DebugUtility.LogWarning(nameof(SetCurrentDimensions), $"Sizing configuration '{name}' does not exist.");
            return;
        }
    
        // Dimensions apply when hardness is 0 or the base is at least 1.5. Otherwise an error is
        // logged and nothing changes.
        if (totalVoxelHardness == 0)
        {
            _currentDimensions = newDimensions;
        }
        else if (logarithmicReductionBase >= 1.5f)
        {
            _currentDimensions = newDimensions;
        }
        else
        {
            DebugUtility.LogError(nameof(SetCurrentDimensions), "Logarithmic Reduction base must be greater than or equal to 1.5.");
        }
    
    }

    /// <summary>
    /// Returns an empty string when the current dimensions match no option.
    /// </summary>
    public virtual string GetCurrentDimensionsByName()
    {
        DimensionOption foundOption = dimensionsOptions.Find((option) => option.dimensions == _currentDimensions);
        if (foundOption != null)
        {
            return foundOption.namedSprite.itemName;
        }

        return String.Empty;
    }

    /// <summary>
    /// Time per voxel scales with the largest dimension and is divided by log of hardness in the
    /// reduction base. For example, 0.01 with dimensions (3,1,1), hardness 250 and base 2.5 gives
    /// 0.03 / 6.03, about 0.005 seconds.
    /// </summary>
    public float perVoxelActionDuration
    {
        get
        {
            int dimMax = Mathf.Max(_currentDimensions.x, _currentDimensions.y, _currentDimensions.z);
            // Without positive hardness, or with a base under 1.5, the logarithm is skipped.
            if (totalVoxelHardness <= 0 || logarithmicReductionBase < 1.5f)
                return gearSpeedMultiplier * basePerVoxelActionDuration * dimMax;
            return gearSpeedMultiplier * (basePerVoxelActionDuration * dimMax) / Mathf.Log(totalVoxelHardness, logarithmicReductionBase);
        }
    }

    /// <summary>
    /// For example, 0.005 seconds per voxel over 20 target voxels gives 0.1 seconds.
    /// </summary>
    public float currentDigDuration => perVoxelActionDuration * numTargetVoxels;

    /// <summary>
    /// Some abilities require more than one action. This is to allow messaging other objects that the manipulator mode is busy.
    /// </summary>
    public virtual bool ProcessSpecialInput() => false; // Right click
    public List<DimensionOption> GetValidSizeOptions()
    {
        return dimensionsOptions;
    }

    public bool Voxelcast(Vector3 originalPos, Vector3 ray, out Vector3 hitPos, out Vector3 normalDir)
    {
        // The reach is twice the range, so a range of 10 casts 20 units. The hit point and normal
        // are copied from hitInfo even when nothing is hit.
        bool result = TerrainProxy.instance.RaycastManipulator(originalPos, ray, out RaycastHit hitInfo, range * 2.0f);
        
        hitPos = hitInfo.point;
        normalDir = hitInfo.normal;
        
        return result;
    }
}
